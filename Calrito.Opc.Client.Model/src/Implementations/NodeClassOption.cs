namespace Calrito.Opc.Client.Model.Implementations
{
    using Calrito.Opc.Client.UIModel.MVVM;
 
    /// <summary>
    /// Stores node class option name and if is selected or not
    /// </summary>
    public class NodeClassOption : NotifyPropertyChangedObject
    {
        /// <summary>
        /// DisplayName raises no change notification, so it must be set before the option is bound.
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// Gets or sets the display name for node class option
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Get or set if the node class option is selected or not
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
    }
}
