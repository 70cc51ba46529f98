using System.Windows.Controls;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using Calrito.Opc.Client.ConfigurationBrowse.BrowseOptions;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.ConfigurationBrowse
{
    /// <summary>
    /// The module to register the views and view models with the container
    /// </summary>
    public class ConfigurationBrowseModule : IModule
    {
        private IUnityContainer _container;

        /// <summary>
        /// Unity supplies the container when it builds the module, before Initialize runs.
        /// </summary>
        public ConfigurationBrowseModule(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// register views and view models to the container
        /// </summary>
        public void Initialize()
        {
            // ContainerControlledLifetimeManager makes the container hand out one shared instance,
            // so every resolve of the browse view model returns the same object and its state
            // survives navigation.
            _container.RegisterType<IConfigurationBrowseViewModel, ConfigurationBrowseViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IView<IConfigurationBrowseViewModel>, ConfigurationBrowseView>(new ContainerControlledLifetimeManager());
            // With no lifetime manager each resolve builds a new options view and view model, so
            // no state carries over between requests.
            _container.RegisterType<IBrowseOptionsViewModel, BrowseOptionsViewModel>();
            _container.RegisterType<IView<IBrowseOptionsViewModel>, BrowseOptionsView>();
            // The node id picker that the shell shows for the properties view, a new one each time.
            _container.RegisterType<INodeIdPickerViewModel, NodeIdPickerViewModel>();
            _container.RegisterType<IView<INodeIdPickerViewModel>, NodeIdPickerView>();
        }
    }
}
