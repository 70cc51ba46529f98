/*
 * Code-behind for the node-id picker window. It loads the XAML and makes the application's main
 * window the owner, so the dialog is parented to it.
 */
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;
using System.Windows;


namespace Calrito.Opc.Client.ConfigurationBrowse
{
    /// <summary>
    /// Interaction logic for NodeIdPickerView.xaml
    /// </summary>
    public partial class NodeIdPickerView : BaseWindowView, IView<INodeIdPickerViewModel>
    {
        public NodeIdPickerView()
        {
            this.InitializeComponent();
            this.Owner = Application.Current.MainWindow;
        }
    }
}
