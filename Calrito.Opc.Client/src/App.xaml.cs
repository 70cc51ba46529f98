namespace Calrito.Opc.Client
{
    using System.Windows;

    /// <summary>
    /// The program: starts the container and the modules, shows the shell with its default views.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var bootstrapper = new Bootstrapper();
            bootstrapper.Run();
            MainWindow = new Shell(bootstrapper.Container);
            MainWindow.Show();
            bootstrapper.ShellViewModel.RestoreDocumentsAndTools();
        }
    }
}
