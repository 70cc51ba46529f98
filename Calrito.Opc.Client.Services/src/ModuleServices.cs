/*
 * A Prism module that, on initialization, registers the dialog and busy-spinner services in the
 * Unity container as container-controlled singletons, so every resolution shares one instance.
 */
using Microsoft.Practices.Prism.Modularity;
using Calrito.Opc.Client.Interfaces.Services;
using Unity;
using Unity.Lifetime;
using Microsoft.Practices.Prism.Regions;
using Calrito.Opc.Client.Interfaces.Services.DialogService;

namespace Calrito.Opc.Client.Services
{
    public class ModuleServices : IModule
    {
        #region Fields
        private IUnityContainer _container;
        #endregion

        #region Constructor
        public ModuleServices(IUnityContainer container)
        {
            _container = container;
        }
        #endregion

        #region IModule implementation
        /// <summary>
        /// Prism calls this when loading the module, so these interfaces resolve only after it has
        /// run.
        /// </summary>
        public void Initialize()
        {
            _container.RegisterType<IDialogService, DialogService>(
                new ContainerControlledLifetimeManager());
            
        _container.RegisterType(typeof(IBusySpinnerControlService), typeof(BusySpinnerControlService), new ContainerControlledLifetimeManager());

        }
        #endregion
    }
}
