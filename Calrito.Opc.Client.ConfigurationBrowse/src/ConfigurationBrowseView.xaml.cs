namespace Calrito.Opc.Client.ConfigurationBrowse
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Microsoft.Practices.Prism.Regions;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.UIModel.MVVM;

    /// <summary>
    /// Interaction logic for ConfigurationBrowseView.xaml.
    /// </summary>
    public partial class ConfigurationBrowseView : BaseControlView, IView<IConfigurationBrowseViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationBrowseView"/> class.
        /// </summary>
        public ConfigurationBrowseView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Finds the visual tree item.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>return the tree view item</returns>
        private static TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is TreeViewItem))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source as TreeViewItem;
        }

        #region TreeView EventHandlers

        private void BroseTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.Source is TreeView tv)
            {
                var item = tv.SelectedItem as ReferenceDescriptionDisplayItem;
                if (this.ViewModel is ConfigurationBrowseViewModel vm)
                {
                    vm.SelectedItem = item;
                    vm.RefreshCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Handles the PreviewMouseRightButtonDown event of the BroseTree control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="MouseButtonEventArgs" /> instance containing the event data.
        /// </param>
        private void BroseTree_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The node checked here is the one selected before this click; the node under the
            // cursor is only selected further down.
            ReferenceDescriptionDisplayItem displayItem = (sender as TreeView).SelectedItem as ReferenceDescriptionDisplayItem;

            // With nothing selected the click is left unhandled, so the tree's own right click
            // handling still runs.
            if (displayItem == null)
            {
                e.Handled = false;
                return;
            }

            // While the selected node is processing, the click is swallowed, which keeps both the
            // selection and the context menu from changing.
            if (displayItem.IsProcessing)
            {
                e.Handled = true;
                return;
            }

            // The mouse event comes from an element inside the item template, so the search walks
            // up the visual tree to the containing TreeViewItem.
            TreeViewItem treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);

            if (treeViewItem != null)
            {
                // Selecting and focusing the node under the cursor makes the context menu act on
                // that node rather than on the previous selection.
                treeViewItem.IsSelected = true;
                treeViewItem.Focus();
                e.Handled = true;
            }
            else if (displayItem != null)
            {
                // A click outside any item clears the old selection, so the menu does not act on a
                // node the user did not click.
                displayItem.IsSelected = false;
            }
        }

        private void BroseTree_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging the selected node hands it to the drop targets of the project tree and the
            // data access document.
            if (e.LeftButton == MouseButtonState.Pressed && this.BroseTree.SelectedItem is ReferenceDescriptionDisplayItem item && !item.IsProcessing)
            {
                DragDrop.DoDragDrop(this.BroseTree, item, DragDropEffects.Copy);
            }
        }

        private void refDesc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Single clicks return early and keep normal selection behaviour; only a double click
            // creates a monitored item.
            if (e.ClickCount < 2)
            {
                return;
            }

            if (this.ViewModel is ConfigurationBrowseViewModel vm)
            {
                vm.CreateMonitorItem();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Placeholder display names; nodes showing one of these get no context menu.
        /// </summary>
        private static readonly HashSet<string> DummyNodesDisplayNames = new HashSet<string> { "Browsing..." };

        /// <summary>
        /// Handles the dynamic creation of the content menu for each TreeViewItem.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="RoutedEventArgs" /> instance containing the event data.
        /// </param>
        private void TextBlockItemLoadedHandler(object sender, RoutedEventArgs e)
        {
            if (sender is TextBlock sourceElement && this.ViewModel is ConfigurationBrowseViewModel viewModel)
            {
                ContextMenu boundContextMenu = this.BroseTree.Resources["ConfigurationBrowseContextMenu"] as ContextMenu;
                // The cast assumes the template is only used for ReferenceDescriptionDisplayItem,
                // as the HierarchicalDataTemplate in the XAML declares.
                bool isDummyNode = DummyNodesDisplayNames.Contains(((ReferenceDescriptionDisplayItem)sourceElement.DataContext).DisplayName);

                if (boundContextMenu != null)
                {
                    // The menu is assigned again on every load, because containers are reused and
                    // a placeholder node can later hold a real node.
                    if (!isDummyNode)
                    {
                        sourceElement.ContextMenu = boundContextMenu;
                    }
                    else
                    {
                        sourceElement.ContextMenu = null;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Drop event of the ContextMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="DragEventArgs"/> instance containing the event data.
        /// </param>
        private void ContextMenu_Drop(object sender, DragEventArgs e)
        {
            if (this.ViewModel is ConfigurationBrowseViewModel vm)
            {
                vm.ShowPropertiesCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// TreeViews the selected item changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </param>
        private void TreeViewSelectedItemChanged(object sender, RoutedEventArgs e)
        {
            TreeViewItem itm = sender as TreeViewItem;
            if (this.BroseTree.IsVisible && itm != null)
            {
                // Scrolls a newly selected node into view, including one selected from code, but
                // only while the tree is visible.
                itm.BringIntoView();
                // Marking the event handled stops Selected from bubbling up to parent items, so
                // they do not scroll themselves into view as well.
                e.Handled = true;
            }
        }

        #endregion
    }
}
