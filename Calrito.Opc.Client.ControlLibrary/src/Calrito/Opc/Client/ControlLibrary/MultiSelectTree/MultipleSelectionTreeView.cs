using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.ControlLibrary.MultiSelectTree
{
    /// <summary>
    /// A tree view in which several items can be selected: a click selects one item, Ctrl+click adds or
    /// removes an item, and Shift+click or Shift+Up/Down asks for a range. The owner keeps the selection
    /// list from the events; the IsSelected flag of each BaseDisplayItem header shows it.
    /// </summary>
    public class MultipleSelectionTreeView : TreeView
    {
        /// <summary>
        /// A click or an arrow key selected one item (ClearAll), or Ctrl+click added or removed one (IsAdding).
        /// </summary>
        public new event EventHandler<SelectionArgs> SelectedItemChanged;

        /// <summary>
        /// Shift+click or Shift+Up/Down reached an item; the owner selects the range up to it.
        /// </summary>
        public event EventHandler<SelectionArgs> ShiftSelection;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MultipleSelectionTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MultipleSelectionTreeViewItem;
        }

        /// <summary>
        /// The tree item that holds the given element, or null.
        /// </summary>
        public MultipleSelectionTreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is MultipleSelectionTreeViewItem))
            {
                source = source is Visual ? VisualTreeHelper.GetParent(source) : LogicalTreeHelper.GetParent(source);
            }
            return source as MultipleSelectionTreeViewItem;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            var item = VisualUpwardSearch(e.OriginalSource as DependencyObject);
            if (item == null)
            {
                return;
            }

            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                Raise(ShiftSelection, new SelectionArgs { Selected = item });
                e.Handled = true;
            }
            else if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                var header = item.Header as BaseDisplayItem;
                var adding = header == null || !header.IsSelected;
                if (header != null)
                {
                    header.IsSelected = adding;
                }
                Raise(SelectedItemChanged, new SelectionArgs { Selected = item, IsAdding = adding });
                e.Handled = true;
            }
            else
            {
                SelectOnly(item);
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled || (e.Key != Key.Up && e.Key != Key.Down))
            {
                return;
            }

            var items = new List<MultipleSelectionTreeViewItem>();
            CollectVisibleItems(this, items);
            var index = items.IndexOf(VisualUpwardSearch(Keyboard.FocusedElement as DependencyObject)) + (e.Key == Key.Up ? -1 : 1);
            if (index < 0 || index >= items.Count)
            {
                return;
            }

            var next = items[index];
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                Raise(ShiftSelection, new SelectionArgs { Selected = next, ArrowsPressed = true });
            }
            else
            {
                SelectOnly(next);
                next.Focus();
            }
            e.Handled = true;
        }

        private void SelectOnly(MultipleSelectionTreeViewItem item)
        {
            Raise(SelectedItemChanged, new SelectionArgs { Selected = item, ClearAll = true });
            var header = item.Header as BaseDisplayItem;
            if (header != null)
            {
                header.IsSelected = true;
            }
        }

        private void Raise(EventHandler<SelectionArgs> handler, SelectionArgs args)
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// The items shown, top to bottom: the children of expanded items only.
        /// </summary>
        private static void CollectVisibleItems(ItemsControl parent, List<MultipleSelectionTreeViewItem> items)
        {
            foreach (var data in parent.Items)
            {
                var item = parent.ItemContainerGenerator.ContainerFromItem(data) as MultipleSelectionTreeViewItem;
                if (item != null)
                {
                    items.Add(item);
                    if (item.IsExpanded)
                    {
                        CollectVisibleItems(item, items);
                    }
                }
            }
        }
    }
}
