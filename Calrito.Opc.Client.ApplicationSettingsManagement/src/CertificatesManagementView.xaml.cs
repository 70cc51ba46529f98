/*
 * Hosts the certificate-management window around its view model and keeps selection to a single
 * list. Both constructors run the same setup, and the window is owned by the main window. When a
 * ListView in listsGrid gains focus, selection is cleared in every other ListView directly under
 * that grid.
 */
namespace Calrito.Opc.Client.ApplicationSettingsManagement
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Interop;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Interfaces.Services.DialogService;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.ApplicationSettingsManagement.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;

    /// <summary>
    /// Interaction logic for CertificatesManagementView.xaml
    /// </summary>
    public partial class CertificatesManagementView : BaseWindowView, IView<ICertificatesManagementViewModel>
    {
        /// <summary>
        /// Chains to the other constructor with a new view model, so both paths share the same
        /// setup.
        /// </summary>
        public CertificatesManagementView() : this(new CertificatesManagementViewModel())
        {
        }

        /// <summary>
        /// The view around the view model the container made (with what the shell handed it).
        /// </summary>
        public CertificatesManagementView(ICertificatesManagementViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();

            Owner = Application.Current.MainWindow;
        }

        private void CertificateList_GotFocus(object sender, RoutedEventArgs e)
        {
            ListView activeBox = sender as ListView;

            // Only direct visual children of listsGrid are scanned, so a ListView nested deeper
            // keeps its selection.
            int count = VisualTreeHelper.GetChildrenCount(listsGrid);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(listsGrid, i);
                // If the sender is not a ListView, activeBox is null and every ListView child is
                // cleared.
                if (child is ListView && activeBox != child)
                {
                    ((ListView)child).UnselectAll();
                }
            }
        }
    }
}
