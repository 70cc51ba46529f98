namespace Calrito.Opc.Client.ApplicationSettingsManagement
{
	using Microsoft.Practices.Prism.Modularity;
	using Unity;
	using Calrito.Opc.Client.Interfaces.ViewModel;
	using Calrito.Opc.Client.UIModel.MVVM;

	/// <summary>
  /// Module for <see cref="IApplicationSettingsManagementViewModel"/> that takes care of the registration of the corresponding ViewModel and View instances.
  /// </summary>
  public class ApplicationSettingsManagementModule : IModule
  {
    /// <summary>
    /// Kept so that Initialize can register types in the same container Prism passed to the
    /// constructor.
    /// </summary>
    private IUnityContainer _container;
	
    /// <summary>
    /// Constructor for the <see cref="ApplicationSettingsManagementModule"/>.
    /// </summary>
    /// <param name="container">The IUnityContainer</param>
    public ApplicationSettingsManagementModule(IUnityContainer container)
    {
      this._container = container;
    }

    /// <see cref="IModule.Initialize"/>
    public void Initialize()
    {
      // RegisterType without a lifetime manager gives Unity's transient default, so every resolve
      // of a view model or view builds a new instance and no state is shared between openings of
      // the screen.
      this._container.RegisterType<IApplicationSettingsManagementViewModel, ApplicationSettingsManagementViewModel>();
      this._container.RegisterType<IView<IApplicationSettingsManagementViewModel>, ApplicationSettingsManagementView>();
			
      // The certificate screens are registered here too, so loading this one module makes both
      // screens resolvable.
      this._container.RegisterType<ICertificatesManagementViewModel, CertificatesManagementViewModel>();
      this._container.RegisterType<IView<ICertificatesManagementViewModel>, CertificatesManagementView>();
    }
  }
}
