namespace Calrito.Opc.Client.Model.Implementations
{
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.UIModel.MVVM;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Browse options
    /// </summary>
    public class BrowseOption : NotifyPropertyChangedObject
    {
        /// <summary>
        /// None of these options have initial values, so all flags start false and
        /// MaxReferencesReturned starts at 0.
        /// </summary>
        private ObservableCollection<NodeClassOption> _nodeClassOptions;
        private bool _isNodeClassMaskChecked;
        private bool _includeReferenceSubTypes;
        private bool _browseDirectionForward;
        private bool _browseDirectionInverse;
        /// <summary>
        /// Forward, Inverse and Both are kept as separate flags with no rule between them here;
        /// keeping them exclusive is left to whatever sets them.
        /// </summary>
        private bool _browseDirectionBoth;
        private int _maxReferencesReturned;

        /// <summary>
        /// Initializes a new instance of the BrowseOption class.
        /// </summary>
        public BrowseOption()
        {
            // InitializeNodeClassOptions adds nothing here, so NodeClassOptions stays null until
            // it is set from outside.
            InitializeNodeClassOptions();
        }

        /// <summary>
        /// Gets or sets the node class mask checked items
        /// </summary>
        public ObservableCollection<NodeClassOption> NodeClassOptions
        {
            get
            {
                return _nodeClassOptions;
            }

            set
            {
                if (_nodeClassOptions != value)
                {
                    _nodeClassOptions = value;
                    OnPropertyChanged("NodeClassOptions");
                }
            }
        }

        /// <summary>
        /// Get or set if the node class filter is checked or not
        /// </summary>
        public bool IsNodeClassMaskChecked
        {
            get
            {
                return _isNodeClassMaskChecked;
            }

            set
            {
                if (_isNodeClassMaskChecked != value)
                {
                    _isNodeClassMaskChecked = value;
                    OnPropertyChanged("IsNodeClassMaskChecked");
                }
            }
        }

        /// <summary>
        /// Get or set if the reference sub types are included
        /// </summary>
        public bool IncludeReferenceSubTypes
        {
            get
            {
                return _includeReferenceSubTypes;
            }

            set
            {
                if (_includeReferenceSubTypes != value)
                {
                    _includeReferenceSubTypes = value;
                    OnPropertyChanged("IncludeReferenceSubTypes");
                }
            }
        }
      
        /// <summary>
        /// Get or set if the browse direction is forward
        /// </summary>
        public bool BrowseDirectionForward
        {
            get
            {
                return _browseDirectionForward;
            }

            set
            {
                if (_browseDirectionForward != value)
                {
                    _browseDirectionForward = value;
                    OnPropertyChanged("BrowseDirectionForward");
                }
            }
        }

        /// <summary>
        /// Get or set if the browse direction is inverse
        /// </summary>
        public bool BrowseDirectionInverse
        {
            get
            {
                return _browseDirectionInverse;
            }

            set
            {
                if (_browseDirectionInverse != value)
                {
                    _browseDirectionInverse = value;
                    OnPropertyChanged("BrowseDirectionInverse");
                }
            }
        }

        /// <summary>
        /// Get or set if the browse direction id both
        /// </summary>
        public bool BrowseDirectionBoth
        {
            get
            {
                return _browseDirectionBoth;
            }

            set
            {
                if (_browseDirectionBoth != value)
                {
                    _browseDirectionBoth = value;
                    OnPropertyChanged("BrowseDirectionBoth");
                }
            }
        }

        /// <summary>
        /// Get or set the max references value
        /// </summary>
        public int MaxReferencesReturned
        {
            get
            {
                return _maxReferencesReturned;
            }

            set
            {
                if (_maxReferencesReturned != value)
                {
                    _maxReferencesReturned = value;
                    OnPropertyChanged("MaxReferencesReturned");
                }
            }
        }

        /// <summary>
        /// Initialize the node class options
        /// </summary>
        private void InitializeNodeClassOptions()
        {
        }
    }
}
