namespace Calrito.Opc.Client
{
    using System;
    using Calrito.Opc.Client.AboutBox;
    using Calrito.Opc.Client.ApplicationSettingsManagement;
    using Calrito.Opc.Client.ConfigurationBrowse;
    using Calrito.Opc.Client.DataAccessDocument;
    using Calrito.Opc.Client.EventsLog;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.MessageLog;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.Project;
    using Calrito.Opc.Client.Properties;
    using Calrito.Opc.Client.Services;
    using Calrito.Opc.Client.ValuesLog;
    using Microsoft.Practices.Prism.Modularity;
    using Unity;
    using Unity.Lifetime;

    /// <summary>
    /// The program's start without its window: the container with the model and the services, the
    /// shell's view model made from it, then (Run) every module initialized.
    /// </summary>
    public class Bootstrapper
    {
        /// <summary>
        /// The modules Run initializes; each registers its view models and its WPF views.
        /// </summary>
        private static readonly Type[] Modules =
        {
            typeof(AboutBoxModule),
            typeof(ApplicationSettingsManagementModule),
            typeof(ConfigurationBrowseModule),
            typeof(DataAccessDocumentModule),
            typeof(EventsLogModule),
            typeof(MessageLogModule),
            typeof(ProjectModule),
            typeof(PropertiesModule),
            typeof(ValuesLogModule),
        };

        /// <summary>
        /// Makes what runs without WPF: the container, the model, the services and the shell's view model.
        /// </summary>
        public Bootstrapper()
        {
            Container = new UnityContainer();
            new ModelModule(Container).Initialize();
            new ModuleServices(Container).Initialize();
            Container.RegisterType<IShellViewModel, ShellViewModel>(new ContainerControlledLifetimeManager());
            ShellViewModel = (ShellViewModel)Container.Resolve<IShellViewModel>();
        }

        public IUnityContainer Container { get; private set; }

        public ShellViewModel ShellViewModel { get; private set; }

        /// <summary>
        /// Initializes every module, then the shell's view model, which reaches their view models.
        /// </summary>
        public void Run()
        {
            foreach (Type module in Modules)
            {
                ((IModule)Container.Resolve(module)).Initialize();
            }

            ShellViewModel.Initialize();
        }
    }
}
