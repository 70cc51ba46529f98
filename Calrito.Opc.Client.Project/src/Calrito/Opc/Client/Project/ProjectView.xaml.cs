/*
 * Code-behind for a project tree that keeps the view model's SelectedItems collection in step with
 * a multi-selection tree control. Selection events from the tree replace, extend or shrink that
 * collection. Sessions and subscriptions may only be selected alone, and shift ranges stay within
 * the children of one subscription. The last entry in SelectedItems is the anchor for shift
 * ranges, so the order in which items are appended matters. Other handlers send double-clicks, the
 * Delete key and dropped reference descriptions to the view model, and pick a context menu from
 * the type of the first selected item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Calrito.Opc.Client.ControlLibrary.MultiSelectTree;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Calrito.Opc.Client.Project
{

  /// <summary>
  /// Interaction logic for ProjectView.xaml
  /// </summary>
  public partial class ProjectView : BaseControlView, IView<IProjectViewModel>
  {

        public ProjectView()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, because treeView is only assigned once the
            // markup has loaded.
            treeView.SelectedItemChanged += TreeView_SelectedItemChanged;
        }

        
        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click count of two or more counts as a double-click, so a triple-click also
            // creates a session.
            if(e.ClickCount >= 2)
            {
                (this.ViewModel as ProjectViewModel).CreateSessionCommand.Execute(null);
            }
        }

        private void TreeView_SelectedItemChanged(object sender, SelectionArgs e)
        {
            IProjectViewModel viewModel = this.ViewModel as IProjectViewModel;

            // ClearAll means a plain click that starts a new selection. Every other item loses its
            // IsSelected flag before the collection is replaced, so the tree and SelectedItems
            // agree.
            if (e.ClearAll)
            {
                if (e.Selected != null)
                {
                    List<BaseDisplayItem> list = new List<BaseDisplayItem>();
                    // A header that is not a BaseDisplayItem gives an empty list, so the selection
                    // ends up empty even though Selected was set.
                    BaseDisplayItem itemToAdd = (e.Selected.Header as BaseDisplayItem);
                    if (itemToAdd != null) 
                    {
                        list.Add(itemToAdd);
                    }

                    if (viewModel != null)
                    {
                        foreach (BaseDisplayItem baseDisplayItem in viewModel.SelectedItems)
                        {
                            // The newly chosen item is skipped so its own IsSelected flag is left
                            // alone while the others are cleared.
                            if (baseDisplayItem != itemToAdd)
                            {
                                baseDisplayItem.IsSelected = false;
                            }
                        }

                        viewModel.SelectedItems.ReplaceAllWithRange(list);
                    }
                }
                else
                {
                    if (viewModel != null)
                    {
                        foreach (BaseDisplayItem baseDisplayItem in viewModel.SelectedItems)
                        {
                            baseDisplayItem.IsSelected = false;
                        }
                        viewModel.SelectedItems.Clear();
                    }
                }
                return;
            }


            // IsAdding is a ctrl-style toggle. When the multi-select rule refuses the item, its
            // IsSelected flag is reset so the tree does not show it as selected.
            if (e.IsAdding)
            {
                ObservableCollection<BaseDisplayItem> list = (this.ViewModel as IProjectViewModel).SelectedItems;
                if (list.Count > 0)
                {
                    if (!CanSelectMultipleItems(list, e.Selected))
                    {
                        ((BaseDisplayItem)e.Selected.Header).IsSelected = false;
                        return;
                    }
                }
                (this.ViewModel as IProjectViewModel).SelectedItems.Add((BaseDisplayItem)e.Selected.Header);
                return;
            }
            (this.ViewModel as IProjectViewModel).SelectedItems.Remove((BaseDisplayItem)e.Selected.Header);

        }

        /// <summary>
        /// Returns false when a session or subscription would join a non-empty selection, or when
        /// the selection already holds one. For example, a monitored item plus a session is
        /// refused, and a subscription plus a monitored item is refused by the loop.
        /// </summary>
        private bool CanSelectMultipleItems(ObservableCollection<BaseDisplayItem> col, MultipleSelectionTreeViewItem sel)
        {
            if (col.Count > 0)
            {
                if (sel.Header is SessionDisplayItem || sel.Header is SubscriptionDisplayItem)
                {
                    return false;
                }
            }

            foreach (var item in col)
            {
                if (item is SessionDisplayItem || item is SubscriptionDisplayItem)
                {
                    return false;
                }
            }

            return true;
        }

        private void TreeView_PreviewDrop(object sender, DragEventArgs e)
        {
            ProjectViewModel projectViewModel = this.ViewModel as ProjectViewModel;
            if (projectViewModel == null)
            {
                return;
            }

            // Finds the tree item under the drop point, if any, by walking up from the element
            // that received the drop.
            MultipleSelectionTreeViewItem treeViewItem = treeView.VisualUpwardSearch(e.OriginalSource as DependencyObject);
            
            ReferenceDescriptionDisplayItem referenceDescription = (ReferenceDescriptionDisplayItem)e.Data.GetData(typeof(ReferenceDescriptionDisplayItem));
            // Only a dragged ReferenceDescriptionDisplayItem with a known node class is accepted;
            // anything else is ignored.
            if (referenceDescription == null || referenceDescription.NodeClass == global::Opc.Ua.NodeClass.Unspecified)
            {
                return;
            }

            // A drop on empty tree space goes to the first selected item, so items can still be
            // created without aiming at a node.
            if (treeViewItem == null && projectViewModel.SelectedItems.Count > 0)
            {
                projectViewModel.CreateMIForConfigurationBrowseNode(referenceDescription, projectViewModel.SelectedItems[0]);
                return;
            }

            if (treeViewItem == null)
            {
                return;
            }

            projectViewModel.CreateMIForConfigurationBrowseNode(referenceDescription, treeViewItem.DataContext as BaseDisplayItem);


        }

        private void TreeView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Delete)
            {
                (this.ViewModel as ProjectViewModel).DeleteCommand.Execute(null);
                // Focus is put back on the tree after the delete command runs, so keyboard
                // handling continues there.
                treeView.Focus();
            }
        }

        private void TreeView_ShiftSelection(object sender, SelectionArgs e)
        {
            if (!CanSelectWithShift((BaseDisplayItem)e.Selected.Header))
            {
                return;
            }
            // Keyboard focus moves to the clicked item so that later arrow presses continue from
            // it.
            Keyboard.Focus(e.Selected);

            ShiftSelectSubscriptionChilds((BaseDisplayItem)e.Selected.Header, e.ArrowsPressed);
        }

        private void ShiftSelectSubscriptionChilds(BaseDisplayItem selection, bool arrowPressed)
        {
            IProjectViewModel viewModel = this.ViewModel as IProjectViewModel;

            List<BaseDisplayItem> selectedItems;
            // The anchor is the most recently appended selected item. CanSelectWithShift has
            // already made sure there is one.
            BaseDisplayItem lastSelectedItem = viewModel.SelectedItems[viewModel.SelectedItems.Count - 1];
            SubscriptionDisplayItem subscrF = GetSubscription(lastSelectedItem);
            SubscriptionDisplayItem subscrL = GetSubscription(selection);

            int indexA = subscrF.ChildrenItems.IndexOf(lastSelectedItem);
            int indexB = 0;

            // When the clicked item is in another subscription of the same session, the range is
            // clamped to the anchor's subscription. It runs to its last child if the clicked
            // subscription comes later in the session, or to its first child if it comes earlier.
            if (subscrL != subscrF)
            {
                if (subscrL.Session == subscrF.Session)
                {
                    SessionDisplayItem session = subscrF.Session;
                    int indexS = session.Subscriptions.IndexOf(subscrL);
                    int indexSubscrF = session.Subscriptions.IndexOf(subscrF);
                    if (indexS > indexSubscrF)
                        indexB = subscrF.ChildrenItems.Count - 1;
                    else
                        indexB = 0;
                }
            }
            else
            {
                indexB = subscrF.ChildrenItems.IndexOf(selection);
            }

            // While any item between the anchor and the target is unselected, the range grows. The
            // walk goes from the anchor toward the target, so the target is appended last and
            // becomes the next anchor.
            if (HasItemsUnselectedBetween(indexA, indexB, subscrF))
            {
                selectedItems = SelectFromAToBInSameParent(indexA, indexB, subscrF);
                (this.ViewModel as IProjectViewModel).SelectedItems.AddRange(selectedItems);
            }
            else
            {
                // With arrow keys and the range already fully selected, the move shrinks the
                // selection: the anchor is dropped and the item before it becomes the last entry.
                if (arrowPressed)
                {
                    lastSelectedItem.IsSelected = false;
                    viewModel.SelectedItems.Remove(lastSelectedItem);
                }
                else
                {
                    // A shift-click inside a fully selected range resets it to target..anchor. For
                    // anchor 5 and click 2, items 2, 3, 4 and 5 are appended in that order, so 5
                    // stays the anchor.
                    if (selection.IsSelected)
                    {
                        UnselectAll();
                        selectedItems = SelectFromAToBInSameParent(indexB, indexA, subscrF);
                        viewModel.SelectedItems.ReplaceAllWithRange(selectedItems);
                    }
                }
            }


        }

        /// <summary>
        /// Only clears IsSelected flags. The caller replaces the collection itself afterwards.
        /// </summary>
        private void UnselectAll()
        {
            foreach (BaseDisplayItem item in (this.ViewModel as IProjectViewModel).SelectedItems)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Refuses when nothing is selected, when either end is a session or subscription, when the
        /// two items belong to different sessions, or when the click lands on the anchor itself.
        /// </summary>
        private bool CanSelectWithShift(BaseDisplayItem selectedItem)
        {
            IProjectViewModel viewModel = this.ViewModel as IProjectViewModel;
            if (viewModel.SelectedItems.Count == 0)
            {
                return false;
            }
            BaseDisplayItem lastSelectedItem = viewModel.SelectedItems[viewModel.SelectedItems.Count - 1];
            if (selectedItem is SubscriptionDisplayItem || selectedItem is SessionDisplayItem || lastSelectedItem is SubscriptionDisplayItem || lastSelectedItem is SessionDisplayItem)
            {
                return false;
            }

            SubscriptionDisplayItem subscrL = GetSubscription(lastSelectedItem);
            SubscriptionDisplayItem subscrF = GetSubscription(selectedItem);
            if (subscrF != subscrL)
            {
                if (subscrF.Session != subscrL.Session)
                    return false;
            }
            else
            {
                int index1 = subscrF.ChildrenItems.IndexOf(selectedItem);
                int index2 = subscrL.ChildrenItems.IndexOf(lastSelectedItem);

                if (index1 == index2)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only monitored, event and method items have a parent subscription; any other item gives
        /// null.
        /// </summary>
        private SubscriptionDisplayItem GetSubscription(BaseDisplayItem item)
        {
            if (item is MonitoredItemDisplayItem)
            {
                return ((MonitoredItemDisplayItem)item).Subscription;
            }
            else if (item is EventItemDisplayItem)
            {
                return ((EventItemDisplayItem)item).Subscription;
            }
            else if (item is MethodDisplayItem)
            {
                return ((MethodDisplayItem)item).Subscription;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Checks the inclusive range between the two indices, in either order. For 2 and 5 it
        /// looks at 2 through 5. Equal indices match no child, so the result is false.
        /// </summary>
        private bool HasItemsUnselectedBetween(int indexA, int indexB, SubscriptionDisplayItem parent)
        {
            for (int i = 0; i < parent.ChildrenItems.Count; i++)
            {
                if (((indexA < indexB) && (indexA <= i && i <= indexB))
                || ((indexB < indexA) && (indexB <= i && i <= indexA)))
                {
                    if (!parent.ChildrenItems[i].IsSelected)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walks from indexA toward indexB inclusive, in either direction. It marks and returns
        /// only items that were not selected yet, in walk order. Equal indices return an empty
        /// list.
        /// </summary>
        private List<BaseDisplayItem> SelectFromAToBInSameParent(int indexA, int indexB, SubscriptionDisplayItem parent)
        {
            List<BaseDisplayItem> list = new List<BaseDisplayItem>();
            if (indexA > indexB)
            {
                for (int i = indexA; i >= indexB; i--)
                {
                    if (!parent.ChildrenItems[i].IsSelected)
                    {
                        parent.ChildrenItems[i].IsSelected = true;
                        list.Add(parent.ChildrenItems[i]);
                    }
                }
            }
            if (indexA < indexB)
            {
                for (int i = indexA; i <= indexB; i++)
                {
                    if (!parent.ChildrenItems[i].IsSelected)
                    {
                        parent.ChildrenItems[i].IsSelected = true;
                        list.Add(parent.ChildrenItems[i]);
                    }
                }
            }
            return list;
        }

        private void TreeContextMenuOpeningHandler(object sender, ContextMenuEventArgs e)
        {
            MultipleSelectionTreeView treeView = (MultipleSelectionTreeView)sender;
            // Cleared first so a menu from the previous selection never carries over. A first item
            // that matches none of the types below, or a missing view model, leaves no menu.
            treeView.ContextMenu = null;
            ProjectViewModel projectViewModel = this.ViewModel as ProjectViewModel;
            if (projectViewModel != null)
            {
                if (projectViewModel.SelectedItems.Count > 0)
                {
                    // The menu is chosen by the type of the first selected item only. When later
                    // checks match, they overwrite earlier ones.
                    if (projectViewModel.SelectedItems[0] is SessionDisplayItem)
                    {
                        treeView.ContextMenu = treeView.Resources["Menu1"] as ContextMenu;
                    }

                    if (projectViewModel.SelectedItems[0] is MethodDisplayItem)
                    {
                        treeView.ContextMenu = treeView.Resources["Menu4"] as ContextMenu;
                    }

                    if (projectViewModel.SelectedItems[0] is SubscriptionDisplayItem)
                    {
                        treeView.ContextMenu = treeView.Resources["Menu3"] as ContextMenu;
                    }

                    if (projectViewModel.SelectedItems[0] is EventItemDisplayItem)
                    {
                        treeView.ContextMenu = treeView.Resources["Menu5"] as ContextMenu;
                    }

                    if (projectViewModel.SelectedItems[0] is MonitoredItemDisplayItem)
                    {
                        treeView.ContextMenu = treeView.Resources["Menu6"] as ContextMenu;
                    }
                }
                else
                {
                    // An empty selection gets its own menu, Menu7.
                    treeView.ContextMenu = treeView.Resources["Menu7"] as ContextMenu;
                }
            }
        }

  }// end of class
}// end of namespace
