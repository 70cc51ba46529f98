// Stand-in for Prism 4's Microsoft.Practices.Prism.IActiveAware (not served by any registry).
// The UI model's IViewModel lists such elements; no code reads a member of them, so none is declared.
namespace Microsoft.Practices.Prism
{
    public interface IActiveAware
    {
    }
}
