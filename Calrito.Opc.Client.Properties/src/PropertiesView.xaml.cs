using System.Windows;
using System.Windows.Controls;
using Opc.Ua;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model.PropertyView;
using Calrito.Opc.Client.Properties.ComponentModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Properties
{
    /// <summary>
    /// The properties panel: the panel of the selection's kind, with the attribute editors, the
    /// property grid, the value and argument trees and their commands.
    /// </summary>
    public partial class PropertiesView : BaseControlView, IView<IPropertiesViewModel>
    {
        public PropertiesView(IPropertiesViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }

        private PropertiesViewModel PropertiesViewModel
        {
            get { return ViewModel as PropertiesViewModel; }
        }

        /// <summary>
        /// The selected attribute row gets its editor; the row left goes back to a label.
        /// </summary>
        private void Attributes_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            PropertiesViewModel.SetAttributesSelectedItemChanged(e.OldValue as NodeDisplayValue, e.NewValue as NodeDisplayValue);
        }

        /// <summary>
        /// An edited attribute is written to the node.
        /// </summary>
        private void AttributeEditor_Changed(object sender, RoutedEventArgs e)
        {
            object context = ((FrameworkElement)sender).DataContext;
            LabelValue editor = context as LabelValue;
            PropertiesViewModel.ExecuteWritePropertyCommand(editor != null ? editor.Parent : context);
        }

        /// <summary>
        /// A data type typed for an argument changes its type and its value row.
        /// </summary>
        private void ArgumentDataType_Changed(object sender, RoutedEventArgs e)
        {
            TextBox text = (TextBox)sender;
            MethodArgumentsLabelValue argument = (MethodArgumentsLabelValue)text.DataContext;
            NodeId dataType;
            try
            {
                dataType = NodeId.Parse(text.Text);
            }
            catch (ServiceResultException)
            {
                return;
            }

            if (!dataType.Equals(argument.DataTypeId))
            {
                argument.DataTypeId = dataType;
                TreeView tree = FindAncestor<TreeView>(text);
                PropertiesViewModel.ChangeMethodArgumentsTypeSelection(argument, argument.IsReadOnly, tree == null ? null : tree.Tag as string);
            }
        }

        /// <summary>
        /// Writes the arguments as edited to the method's InputArguments property.
        /// </summary>
        private void MethodArgumentsWrite_Click(object sender, RoutedEventArgs e)
        {
            PropertiesViewModel.ExecuteMethodCallWrite();
        }

        private static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
        {
            while (current != null && !(current is T))
            {
                current = System.Windows.Media.VisualTreeHelper.GetParent(current);
            }
            return (T)current;
        }
    }
}
