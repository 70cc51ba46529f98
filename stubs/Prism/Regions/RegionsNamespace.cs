// Stand-in for Prism 4's namespace Microsoft.Practices.Prism.Regions (not served by any registry).
// The browse, data access document, events log and services modules import the namespace but use none of its types; this keeps their using lines valid.
namespace Microsoft.Practices.Prism.Regions
{
    internal static class RegionsNamespace
    {
    }
}
