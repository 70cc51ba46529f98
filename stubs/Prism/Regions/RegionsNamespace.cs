// Stand-in for Prism 4's namespace Microsoft.Practices.Prism.Regions (not served by any registry).
// Modules of 006, 007, 008 and 013 import the namespace but use none of its types; this keeps their using lines valid.
namespace Microsoft.Practices.Prism.Regions
{
    internal static class RegionsNamespace
    {
    }
}
