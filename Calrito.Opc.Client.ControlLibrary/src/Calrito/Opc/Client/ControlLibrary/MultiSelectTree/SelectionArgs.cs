using System;

namespace Calrito.Opc.Client.ControlLibrary.MultiSelectTree
{
    /// <summary>
    /// Tells how the selection of a MultipleSelectionTreeView changes.
    /// </summary>
    public class SelectionArgs : EventArgs
    {
        /// <summary>
        /// The item clicked or reached; null when the selection is cleared.
        /// </summary>
        public MultipleSelectionTreeViewItem Selected { get; set; }

        /// <summary>
        /// True when Selected alone is to stay selected.
        /// </summary>
        public bool ClearAll { get; set; }

        /// <summary>
        /// True when Selected joins the selection, false when it leaves it.
        /// </summary>
        public bool IsAdding { get; set; }

        /// <summary>
        /// True when a Shift selection was made with the arrow keys rather than the mouse.
        /// </summary>
        public bool ArrowsPressed { get; set; }
    }
}
