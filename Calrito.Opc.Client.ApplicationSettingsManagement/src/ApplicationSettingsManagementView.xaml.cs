namespace Calrito.Opc.Client.ApplicationSettingsManagement
{
    using System.Windows;
    using System.Windows.Controls;
    using Calrito.Opc.Client.Interfaces.Services.DialogService;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.ApplicationSettingsManagement.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;

    /// <summary>
    /// Interaction logic for ApplicationSettingsManagementView.xaml
    /// </summary>
    public partial class ApplicationSettingsManagementView : BaseWindowView, IView<IApplicationSettingsManagementViewModel>
    {
        /// <summary>
        /// The view model is created here and handed to the base window, so each opening of the
        /// dialog edits its own copy of the settings.
        /// </summary>
        public ApplicationSettingsManagementView() : this(new ApplicationSettingsManagementViewModel())
        {
        }

        /// <summary>
        /// The view around the view model the container made, so that its OK and Cancel close this window.
        /// </summary>
        public ApplicationSettingsManagementView(IApplicationSettingsManagementViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();

            // Makes the dialog owned by the main window, which the XAML relies on for CenterOwner
            // placement and for staying above it.
            Owner = Application.Current.MainWindow;
        }

    }
}
