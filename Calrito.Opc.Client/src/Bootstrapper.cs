namespace Calrito.Opc.Client
{
    using System;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.Services;
    using Microsoft.Practices.Prism.Modularity;
    using Unity;
    using Unity.Lifetime;

    /// <summary>
    /// The program's start without its window: the container with the model, the services and every
    /// module initialized, and the shell's view model made from it.
    /// </summary>
    public class Bootstrapper
    {
        /// <summary>
        /// The modules in the order they are initialized: the model and the services first, as the
        /// modules' view models use them.
        /// </summary>
        private static readonly Type[] Modules =
        {
            typeof(ModelModule),
            typeof(ModuleServices),
        };

        public Bootstrapper()
        {
            Container = new UnityContainer();
            foreach (Type module in Modules)
            {
                ((IModule)Container.Resolve(module)).Initialize();
            }

            Container.RegisterType<IShellViewModel, ShellViewModel>(new ContainerControlledLifetimeManager());
            ShellViewModel = (ShellViewModel)Container.Resolve<IShellViewModel>();
            ShellViewModel.Initialize();
        }

        public IUnityContainer Container { get; private set; }

        public ShellViewModel ShellViewModel { get; private set; }
    }
}
