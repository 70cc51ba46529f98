/*
 * Registers the properties view model and its view in the injected Unity container when Prism
 * initializes this module.
 */
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Properties
{
    public class PropertiesModule : IModule
    {
        private IUnityContainer _container;
        public PropertiesModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            // Container-controlled lifetime makes each later resolve of either interface return
            // one shared instance for this container.
            _container.RegisterType<IPropertiesViewModel, PropertiesViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IView<IPropertiesViewModel>, PropertiesView>(new ContainerControlledLifetimeManager());
        }
    }
}
