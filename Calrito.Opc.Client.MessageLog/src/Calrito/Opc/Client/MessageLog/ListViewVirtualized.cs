/*
 * A ListView that, when virtualizing with a multiple or extended selection mode, copies the
 * current selection into a private list of message log entries after every selection change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Calrito.Opc.Client.Model.Interfaces;

namespace Calrito.Opc.Client.MessageLog
{
    public class ListViewVirtualized : ListView
    {
        private readonly List<IMessageLogEntryDisplay> _selectedItems = new List<IMessageLogEntryDisplay>();

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            var isVirtual = VirtualizingPanel.GetIsVirtualizing(this);
            var isSelectionMultiple = SelectionMode != SelectionMode.Single;
            if (isVirtual && isSelectionMultiple)
            {
                // The list is cleared and refilled, so it mirrors SelectedItems rather than
                // accumulating; Cast throws if a selected item is not an IMessageLogEntryDisplay.
                var query = SelectedItems.Cast<IMessageLogEntryDisplay>();
                _selectedItems.Clear();
                _selectedItems.AddRange(query);
            }
        }
    }
}
