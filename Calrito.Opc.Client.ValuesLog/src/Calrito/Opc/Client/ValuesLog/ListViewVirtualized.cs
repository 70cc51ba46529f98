/*
 * A list view that keeps each display item's IsSelected flag in step with its multi-selection
 * while virtualization is on, and reports every change to its ValuesLogViewModel data context.
 * Selection changes are handled only while that view model reports its view as active.
 */
namespace Calrito.Opc.Client.ValuesLog
{
    #region Namespaces
    using Model.Project;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    #endregion

    public class ListViewVirtualized : ListView
    {
        #region Constructors
        #endregion

        #region Methods

        #region OnSelectionChanged
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The data context must be a ValuesLogViewModel.
            if (!(DataContext as ValuesLogViewModel).IsViewActive)
            {
                return;
            }
            bool IsVirtualizing = VirtualizingPanel.GetIsVirtualizing(this);
            bool IsMultiSelect = this.SelectionMode != SelectionMode.Single;
            // The base handler runs only on this path, so single selection, hidden lists and lists
            // without virtualization get no base selection handling here.
            if (IsVirtualizing && IsMultiSelect && this.IsVisible)
            {
                base.OnSelectionChanged(e);
                var currentSelection = SelectedItems.Cast<ValuesLogDisplayItem>();
                // Items that left the selection are cleared. For example, if the last selection
                // was {A, B} and is now {B, C}, A is set false, then the list becomes {B, C} and
                // both are set true.
                var toDeselect = _selectedItems.Except(currentSelection);
                foreach (var deselectedItem in toDeselect)
                {
                    deselectedItem.IsSelected = false;
                }
                // The view model is handed this same list instance, so it sees the list cleared
                // and refilled on every later change.
                _selectedItems.Clear();
                _selectedItems.AddRange(currentSelection);
                foreach (var selectedItem in _selectedItems)
                {
                    selectedItem.IsSelected = true;
                }
                (DataContext as ValuesLogViewModel).SelectedLoggedValues = _selectedItems;
                (DataContext as ValuesLogViewModel).ChangeSelectionInProjectStructure();
            }
        }
        #endregion
        #endregion

        #region Fields
        private readonly List<ValuesLogDisplayItem> _selectedItems = new List<ValuesLogDisplayItem>();
        #endregion
    }
}
