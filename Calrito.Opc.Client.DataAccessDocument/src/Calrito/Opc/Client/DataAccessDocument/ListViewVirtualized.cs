/*
 * A ListView that mirrors its selection into each MonitoredItemDisplayItem's IsSelected flag and
 * into the DataAccessDocumentViewModel in its DataContext, for use with virtualization. It keeps
 * its own list of the last selected items and hands that same list to the view model as
 * SelectedMonitoredItems, so both share one list instance.
 */
namespace Calrito.Opc.Client.DataAccessDocument
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;

    using Microsoft.Practices.Prism.Commands;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.Model.Project;
    using System.Windows;

    public class ListViewVirtualized : ListView
    {
        private readonly List<MonitoredItemDisplayItem> _selectedItems = new List<MonitoredItemDisplayItem>();
         
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The DataContext must be a DataAccessDocumentViewModel. Selection changes made while
            // the view model is rebuilding its selection, or while the list lacks keyboard focus,
            // are not processed at all, not even by the base class.
            if ((this.DataContext as DataAccessDocumentViewModel).DisableSelectionChangedEvents != true
                && this.IsKeyboardFocusWithin)
            {
                base.OnSelectionChanged(e);
                
                bool isVirtualizing = VirtualizingPanel.GetIsVirtualizing(this);
                bool isMultipleSelect = this.SelectionMode != SelectionMode.Single;
                if (isVirtualizing && isMultipleSelect)
                {
                    IEnumerable<MonitoredItemDisplayItem> selectedItems = this.SelectedItems.Cast<MonitoredItemDisplayItem>();

                    // workaround for selection within virtualized ListView
                    foreach (MonitoredItemDisplayItem itemToDeselect in this._selectedItems.Except(selectedItems))
                    { 
                        itemToDeselect.IsSelected = false;
                    }

                    this._selectedItems.Clear();
                    this._selectedItems.AddRange(selectedItems);

                    foreach (MonitoredItemDisplayItem itemToSelect in this._selectedItems)
                    { 
                        itemToSelect.IsSelected = true;
                    }

                    (this.DataContext as DataAccessDocumentViewModel).SelectedMonitoredItems = this._selectedItems;
                    (this.DataContext as DataAccessDocumentViewModel).ChangeSelectionInProjectStructure();
                    (this.DataContext as DataAccessDocumentViewModel).DisplayAllValue.RaiseCanExecuteChanged();
                }
            }
        }
    }
}
