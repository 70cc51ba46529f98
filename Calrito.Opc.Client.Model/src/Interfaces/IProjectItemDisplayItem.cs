namespace Calrito.Opc.Client.Model.Interfaces
{
    using Calrito.Opc.Client.Converters;
    
    /// <summary>
    /// Project item display interface
    /// </summary>
    public interface IProjectItemDisplayItem
    {
        /// <summary>
        /// Gets the actual state.
        /// </summary>
        /// <value>The actual state.</value>
        StateDemoClient ActualState { get; }

        /// <summary>
        /// Gets or sets if is selected
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets if is expanded
        /// </summary>
        /// <value><c>true</c> if this instance is expanded; otherwise, <c>false</c>.</value>
        bool IsExpanded { get; set; }

        /// <summary>
        /// Performs a disconnect.
        /// </summary>
        /// <param name="deep">if set to <c>true</c> performs a deep disconnect (all hierarchy).</param>
        void Disconnect(bool deep);

        /// <summary>
        /// Performs a connect.
        /// </summary>
        /// <param name="deep">if set to <c>true</c> performs a deep connect (all hierarchy).</param>
        /// <param name="active">if set to <c>true</c> creates as active.</param>

        void Connect(bool deep, bool active); // false stored, true active

        /// <summary>
        /// Checks if is busy (in method)
        /// </summary>
        /// <value><c>true</c> if this instance is busy; otherwise, <c>false</c>.</value>
        bool IsBusy { get; }
    }
}
