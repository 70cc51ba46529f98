namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    /// <summary>
    /// Base for the "add" nodes of the connection tree; IsEditedAdd marks a node as the editable
    /// entry row.
    /// </summary>
    public class AddUaDisplayItem : SessionConnectDisplayItem
    {
        #region Fields

        private bool _isEditedAdd;
        #endregion

        #region Public Properties

        /// <summary>
        /// Indicates if the node is the edit node.
        /// </summary>
        /// <value><c>true</c> if this instance is edited node; otherwise, <c>false</c>.</value>
        public bool IsEditedAdd
        {
            get
            {
                return _isEditedAdd;
            }
            set
            {
                // Raises PropertyChanged only when the value actually changes, so repeated
                // assignments do not refresh bindings.
                if (_isEditedAdd != value)
                {
                    _isEditedAdd = value;
                    OnPropertyChanged("IsEditedAdd");
                }
            }
        }
        #endregion
    }
}
