using System.Runtime.Serialization;

namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// This items class should be implemeneted by all items, 
    /// that are displayed in the UI. 
    /// This class inherits NotifyPropertyChangedObject.
    /// </summary>
    [DataContract()]
    public abstract class BaseDisplayItem :
        NotifyPropertyChangedObject
    {
        #region Public Member

        #region IsSelected

        /// <summary>
        /// Under [DataContract] only members marked [DataMember] are serialized, so Name is the
        /// only contract member here. IsSelected and IsProcessing are UI state and are also kept
        /// out of XML serialization.
        /// </summary>
        bool _isSelected = false;

        /// <summary>
        /// When the item is selected, the value is true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                if (value != this._isSelected)
                {
                    this._isSelected = value;
                }
                // Raised on every assignment, even when the value is unchanged, so setting the
                // same value again still refreshes bindings.
                OnPropertyChanged("IsSelected");
            }
        }

        #endregion

        #region IsProcessing

        bool _isProcessing = false;

        /// <summary>
        /// When the item is processing, the value is true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsProcessing
        {
            get
            {
                return _isProcessing;
            }
            set
            {
                // Unlike IsSelected, this only notifies on a real change.
                if (_isProcessing != value)
                {
                    _isProcessing = value;
                    OnPropertyChanged("IsProcessing");
                }
            }
        }


        #endregion

        #region Name

        /// <summary>
        /// Content of Name which can be serialized.
        /// </summary>
        [DataMember()]
        public virtual string Name { get; set; }

        #endregion

        #endregion
    }
}
