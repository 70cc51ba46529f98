using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Client.Interfaces.ViewModel;

namespace Calrito.Opc.Client.EventsLog
{
    /// <summary>
    /// The events log module. Connects the Events Log module with the main control.
    /// </summary>
    public class EventsLogModule : IModule
    {
        /// <summary>
        /// Reference to the <see cref="IUnityContainer" />.
        /// </summary>
        IUnityContainer _container;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventsLogModule" /> class.
        /// </summary>
        /// <param name="container">An instance of the Unity container.</param>
        public EventsLogModule(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Initializes the module, setting up interaction with the main
        /// control module.
        /// </summary>
        public void Initialize()
        {
            // ContainerControlledLifetimeManager makes the container hand out one shared view
            // model, so every resolve of IEventsLogViewModel sees the same event list and state.
            _container.RegisterType<IEventsLogViewModel, EventsLogViewModel>(new ContainerControlledLifetimeManager());
            // The view is also a single instance; resolving it again returns the existing view
            // rather than a second copy bound to the shared view model.
            _container.RegisterType<IView<IEventsLogViewModel>, EventsLogView>(new ContainerControlledLifetimeManager());
        }
    }
}
