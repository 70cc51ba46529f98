// Stand-in for Prism 4's Microsoft.Practices.Prism.Modularity.IModule (not served by any registry).
namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>
    /// A module of the program; the program's start calls Initialize once, and the module registers its types then.
    /// </summary>
    public interface IModule
    {
        void Initialize();
    }
}
