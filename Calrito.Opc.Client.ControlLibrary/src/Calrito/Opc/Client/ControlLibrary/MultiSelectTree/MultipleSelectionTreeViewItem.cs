using System.Windows;
using System.Windows.Controls;

namespace Calrito.Opc.Client.ControlLibrary.MultiSelectTree
{
    /// <summary>
    /// The container of one item in a MultipleSelectionTreeView; its Header is the item.
    /// </summary>
    public class MultipleSelectionTreeViewItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MultipleSelectionTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MultipleSelectionTreeViewItem;
        }
    }
}
