using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Project
{
    /// <summary>
    /// defines the initialisation of the module itself
    /// </summary>
    public class ProjectModule : IModule
    {
        #region private
        /// <summary>
        /// Held from construction so Initialize can register types later; Prism calls Initialize
        /// after the container has built this module, so the field is set by then.
        /// </summary>
        private IUnityContainer _container;
        #endregion

        #region public
        /// <summary>
        /// initialisation
        /// </summary>
        /// <param name="container"></param>
        public ProjectModule(IUnityContainer container)
        {
            // The container is injected by Unity when the module catalog creates this module.
            _container = container;
        }

        /// <summary>
        /// Initialisation of the module
        /// </summary>
        public void Initialize()
        {
            //the project VM is registered as singleton
            _container.RegisterType<IProjectViewModel, ProjectViewModel>(new ContainerControlledLifetimeManager());
            // project view
            _container.RegisterType<IView<IProjectViewModel>, ProjectView>(new ContainerControlledLifetimeManager());
        }
        #endregion
    }
}
