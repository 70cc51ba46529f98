/*
 * Registers the project structure and help provider as shared instances when the Prism module
 * initializes, then passes the resolved project structure to the global project commands.
 */
namespace Calrito.Opc.Client.Model
{
    using Microsoft.Practices.Prism.Modularity;
    using Unity;
    using Unity.Lifetime;
    using Calrito.Opc.Client.Model.Implementations;

    public class ModelModule : IModule
    {
        private IUnityContainer unityContainer;

        public ModelModule(IUnityContainer container)
        {
            unityContainer = container;
        }
        #region IModule Members

        public void Initialize()
        {
            // Registering with a container-controlled lifetime before the resolve below makes
            // every resolve return one shared project structure, so the commands act on the same
            // instance as other consumers.
            unityContainer.RegisterType(
              typeof(ProjectStructure),
              new ContainerControlledLifetimeManager()
            );

            unityContainer.RegisterType(
              typeof(HelpProvider),
              new ContainerControlledLifetimeManager()
            );

            // The global commands act on the project's selection.
            ProjectCommands.InitializeGlobalCommands(unityContainer.Resolve<ProjectStructure>());
        }

        #endregion
    }
}
