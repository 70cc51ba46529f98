/*
 * Registers the message log view model and view in the injected Unity container when Prism
 * initializes this module, making each available by interface.
 */
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.MessageLog
{
    public class MessageLogModule : IModule
    {
        private IUnityContainer _container;

        public MessageLogModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            // ContainerControlledLifetimeManager keeps one instance per container, so every
            // resolve of either interface returns the same shared object.
            _container.RegisterType<IMessageLogViewModel, MessageLogViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IView<IMessageLogViewModel>, MessageLogView>(new ContainerControlledLifetimeManager());
        }
    }
}
