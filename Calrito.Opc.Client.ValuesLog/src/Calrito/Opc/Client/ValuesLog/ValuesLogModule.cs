/*
 * A Prism module whose Initialize registers the values-log view model and view in the Unity
 * container it received, each as one shared instance.
 */
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.ValuesLog
{
    public class ValuesLogModule : IModule
    {
        IUnityContainer _container;

        public ValuesLogModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            // ContainerControlledLifetimeManager makes every resolve of this interface return the
            // same instance.
            _container.RegisterType<IValuesLogViewModel, ValuesLogViewModel>(new ContainerControlledLifetimeManager());

            // The view is keyed by IView of the view-model interface.
            _container.RegisterType<IView<IValuesLogViewModel>, ValuesLogView>(new ContainerControlledLifetimeManager());
        }
    }
}
