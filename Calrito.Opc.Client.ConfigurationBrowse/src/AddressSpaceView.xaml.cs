/*
 * Code-behind for an address space tree. When the tree's selection changes, it stores the selected
 * item on the view model and asks the view model to announce the change.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calrito.Opc.Client.ConfigurationBrowse
{
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.UIModel.MVVM;

    /// <summary>
    /// Interaction logic for AddressSpaceView.xaml
    /// </summary>
    public partial class AddressSpaceView : BaseControlView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddressSpaceView"/> class.
        /// </summary>
        public AddressSpaceView()
        {
            this.InitializeComponent();
        }

        private void BroseTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.Source is TreeView tv)
            {
                // The as cast gives null when nothing is selected or the selection is another
                // type, and that null is still passed on.
                ReferenceDescriptionDisplayItem item = tv.SelectedItem as ReferenceDescriptionDisplayItem;
                // If ViewModel is not an AddressSpaceViewModel, the selection change is ignored.
                if (this.ViewModel is AddressSpaceViewModel vm)
                {
                    vm.SelectedNode = item;
                    vm.RaiseSelectedItemChanged(item);
                }
            }
        }
    }
}
