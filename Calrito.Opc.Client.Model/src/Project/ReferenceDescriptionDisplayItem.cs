/*
 * Holds one node of an OPC UA address-space tree whose children are fetched on demand. Each item
 * starts with a shared placeholder child. Expanding it runs a browse through BrowseAction on a
 * BackgroundWorker, for the node's NodeId or, at the root, for no node. The worker stores the
 * result in _browseResult, and the completion handler then, on the WPF dispatcher, removes the
 * placeholder and attaches each returned item as a child. LoadChildrenSynchronously runs the same
 * browse on the calling thread, and GetAliasName walks up the parents to build a separator-joined
 * path of display names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Calrito.Opc.Ua.Client;
using Opc.Ua;
using Calrito.Opc.Client.ControlLibrary.TreeViewLoadOnDemand;

namespace Calrito.Opc.Client.Model.Project
{
    public class ReferenceDescriptionDisplayItem : BaseTreeViewDisplayItem
    {
        #region Fields

        private SessionDisplayItem _sessionDisplayItem;
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// One placeholder instance is shared by every item. Its IsProcessing flag keeps
        /// LoadChildren from browsing on it, and HasNoChildrenLoaded compares Children[0] against
        /// it by reference to tell that nothing has been loaded yet.
        /// </summary>
        private static readonly ReferenceDescriptionDisplayItem _dummyChild = new ReferenceDescriptionDisplayItem() { DisplayName = "Browsing...", IsProcessing = true };
        /// <summary>
        /// Written by BackgroundWorker_DoWork, possibly on the worker thread, and read when
        /// children are attached afterwards; each browse replaces it rather than merging into it.
        /// </summary>
        private IList<ReferenceDescriptionDisplayItem> _browseResult;
        private BrowseAction _browseAction;
        /// <summary>
        /// When set, the item stands for a reference level rather than a node: BrowseName and
        /// DisplayName show the reference type name, and LoadChildren does not browse it.
        /// </summary>
        private bool _isAReferenceTypeDisplayItem;
        private bool _isFolderType;
        private bool _isPropertyType;
        private bool _isRootDisplayItem;
        private readonly ReferenceDescriptionEx _referenceDescription;
        private bool? _hasEventNotifier;
        private bool _browseInProgress;

        #endregion

        #region Constructor

        /// <summary>
        /// Used to build the placeholder; with no reference description, DisplayName falls back to
        /// the base value set through the object initializer.
        /// </summary>
        public ReferenceDescriptionDisplayItem()
            : base(null, true)
        {
        }

        /// <summary>
        /// After the chained constructor runs, this asks the session's browse handler whether the
        /// node's type definition is of PropertyType or FolderType. With a null session both flags
        /// stay false. A failing lookup is logged and leaves the item in place with the flags
        /// unchanged.
        /// </summary>
        public ReferenceDescriptionDisplayItem(BaseTreeViewDisplayItem parent, ReferenceDescriptionEx referenceDescription, SessionDisplayItem sessionDisplayItem)
            : this(parent, referenceDescription, sessionDisplayItem, false)
        {
            try
            {
                if (sessionDisplayItem != null)
                {
                    _isPropertyType = sessionDisplayItem.Session.BrowseHandler.IsTypeOf(referenceDescription.TypeDefinition, global::Opc.Ua.VariableTypes.PropertyType);
                    _isFolderType = sessionDisplayItem.Session.BrowseHandler.IsTypeOf(referenceDescription.TypeDefinition, global::Opc.Ua.ObjectTypes.FolderType);
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ReferenceDescriptionDisplayItem constructor error: ", ex.Message, ex);
            }
        }

        public ReferenceDescriptionDisplayItem(BaseTreeViewDisplayItem parent, ReferenceDescriptionEx referenceDescription, SessionDisplayItem sessionDisplayItem, bool isRoot)
            : base(parent, true)
        {
            // Each item starts with the placeholder as its only child, so the tree can show an
            // expander before anything has been browsed.
            Children.Add(_dummyChild);

            _referenceDescription = referenceDescription;
            _sessionDisplayItem = sessionDisplayItem;
            _isRootDisplayItem = isRoot;

            if (_backgroundWorker == null)
            {
                _backgroundWorker = new BackgroundWorker();
                _backgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
                _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);
                // Cancellation support is turned on so that the CancellationPending checks while
                // children are attached can stop the loop.
                _backgroundWorker.WorkerSupportsCancellation = true;
            }
            _browseAction = new BrowseAction();
        }
        #endregion

        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Changes to Children are queued on the WPF application dispatcher, so the bound
            // collection is changed on the UI thread.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // The placeholder is removed before the error check, so an item whose browse
                // failed ends with no children, and HasNoChildrenLoaded then reports true because
                // Count is 0.
                Children.Remove(_dummyChild);

                // If DoWork threw, _browseResult still holds the previous result or null, so
                // nothing is added.
                if (e.Error != null || _browseResult == null)
                {
                    return;
                }
                foreach (ReferenceDescriptionDisplayItem childDisplayItem in _browseResult)
                {
                    // A cancellation request stops attaching further items; items already added
                    // stay.
                    if (_backgroundWorker.CancellationPending)
                    {
                        break;
                    }
                    Children.Add(childDisplayItem);
                    childDisplayItem.Parent = this;
                }
            }));
        }

        /// <summary>
        /// Runs on the worker thread, or directly on the caller's thread from
        /// LoadChildrenSynchronously. The root browses with a null starting node, while other items
        /// pass a NodeId rebuilt from the stored identifier and namespace index. The finally block
        /// clears BrowseInProgress even when Browse throws; under the worker, that exception then
        /// arrives as e.Error.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Setting this raises PropertyChanged from whichever thread runs this method.
                BrowseInProgress = true;
                if (this.IsRootDisplayItem)
                {
                    _browseResult = _browseAction.Browse(
                        _sessionDisplayItem,
                        null,
                        this.ShowReferences,
                        this);
                }
                else
                {
                    _browseResult = _browseAction.Browse(
                        _sessionDisplayItem,
                        new global::Opc.Ua.NodeId(_referenceDescription.NodeId.Identifier, _referenceDescription.NodeId.NamespaceIndex),
                        this.ShowReferences,
                        this);
                }
            }
            finally
            {
                BrowseInProgress = false;
            }

        }

        #region Properties

        public ReferenceDescriptionDisplayItem DummyChild
        {
            get
            {
                return _dummyChild;
            }
        }

        /// <summary>
        /// The browse shows the references between the nodes as levels of their own.
        /// </summary>
        public bool ShowReferences { get; set; }

        public SessionDisplayItem SessionDisplayItem 
        {
            get
            {
                return _sessionDisplayItem;
            }
        }

        /// <summary>
        /// The text depends on the item kind. A reference level gives the reference type name. A
        /// node gives its browse name, or an empty string when the browse name is null. Without a
        /// reference description, as for the placeholder, it gives "NotSet".
        /// </summary>
        public string BrowseName
        {
            get 
            {
                if (!_isAReferenceTypeDisplayItem)
                {
                    if (_referenceDescription != null)
                    {
                        if (_referenceDescription.BrowseName != null)
                        {
                            return _referenceDescription.BrowseName.ToString();
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        return "NotSet";
                    }
                }
                else
                {
                    if (_referenceDescription != null)
                    {
                        return _referenceDescription.ReferenceTypeName;
                    }
                    else
                    {
                        return "NotSet";
                    }
                }
            }
        }

        public NodeClass NodeClass
        {
            get
            {
                if (_referenceDescription != null)
                {
                    return _referenceDescription.NodeClass;
                }
                else
                {
                    return NodeClass.Unspecified;
                }
            }
        }

        /// <summary>
        /// The setter raises change notifications for BrowseName and DisplayName because both
        /// getters read this flag.
        /// </summary>
        public bool IsAReferenceTypeDisplayItem
        {
            get
            {
                return _isAReferenceTypeDisplayItem;
            }
            set
            {
                _isAReferenceTypeDisplayItem = value;
                this.OnPropertyChanged("BrowseName");
                this.OnPropertyChanged("DisplayName");
            }
        }

        public bool IsFolderType
        {
            get
            {
                return _isFolderType;
            }
        }

        public bool IsPropertyType
        {
            get
            {
                return _isPropertyType;
            }
        }

        public bool IsRootDisplayItem
        {
            get
            {
                return _isRootDisplayItem;
            }
        }
       
        /// <summary>
        /// With a reference description, a root item shows "Root", a reference level shows its
        /// reference type name and a node shows its display text. Items without one, such as the
        /// placeholder, use the base value.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (_referenceDescription != null)
                {
                    if (_isRootDisplayItem)
                    {
                        return "Root";
                    }

                    if (!_isAReferenceTypeDisplayItem)
                    {
                        return _referenceDescription.DisplayName.Text;
                    }
                    else
                    {
                        return _referenceDescription.ReferenceTypeName;
                    }
                }
                else
                {
                    return base.DisplayName;
                }
            }
        }

        public bool? HasEventNotifier 
        { 
            get
            {
                return _hasEventNotifier;
            }
            set
            {
                _hasEventNotifier = value;
            }
        }


        /// <summary>
        /// True both before the first load, when only the placeholder is present, and after a load
        /// that returned nothing.
        /// </summary>
        public override bool HasNoChildrenLoaded
        {
            get { return this.Children.Count == 0 || this.Children[0] == DummyChild; }
        }

        public ReferenceDescriptionEx ReferenceDescription
        {
            get
            {
                return _referenceDescription;
            }
        }

        public bool BrowseInProgress
        {
            get
            {
                return _browseInProgress;
            }
            set
            {
                _browseInProgress = value;
                OnPropertyChanged("BrowseInProgress");
            }
        }

        public IList<ReferenceDescriptionDisplayItem> BrowseResult
        {
            get
            {
                return _browseResult;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Starts a background browse only for node items that are not processing and only when no
        /// browse is running, so repeated expansion does not start a second run.
        /// </summary>
        protected override void LoadChildren()
        {
            if (!IsAReferenceTypeDisplayItem && !IsProcessing && !_backgroundWorker.IsBusy)
            {
                _backgroundWorker.RunWorkerAsync();
            }
        }
         /// <summary>
         /// Unlike LoadChildren, this browses on the calling thread and attaches the children
         /// directly. It first marks this item as expanded and sets the parent's IsExpanded. It
         /// reloads only when nothing is loaded yet or a forced reload is requested.
         /// </summary>
         public void LoadChildrenSynchronously()
         {
            if ( _isExpanded==false)
            { 
                _isExpanded = true; 
                OnPropertyChanged("IsExpanded"); 
            }

            if(_isExpanded && Parent != null)
            {
                Parent.IsExpanded = true;
            }
            

             if (this.HasNoChildrenLoaded || this.ForceReloadChildren)
             {
                 if (!IsAReferenceTypeDisplayItem && !IsProcessing && !_backgroundWorker.IsBusy)
                 {
                     DoWorkEventArgs e = new DoWorkEventArgs(null);
                     BackgroundWorker_DoWork(null, e);
                     // On a forced reload every existing child is dropped; otherwise only the
                     // placeholder is removed before the new result is added.
                     if (this.ForceReloadChildren)
                     {
                         Children.Clear();
                     }
                     Children.Remove(DummyChild);

                     // A forced reload clears the children already present before the new
                     // children are added.
                     foreach (ReferenceDescriptionDisplayItem childDisplayItem in _browseResult)
                     {
                         if (_backgroundWorker.CancellationPending)
                         {
                             break;
                         }
                         Children.Add(childDisplayItem);
                         childDisplayItem.Parent = this;
                     }
                 }
                 // Raised whenever a reload was due, even when the guard above skipped the browse.
                 OnPropertyChanged("Children");
             }
         }

        /// <summary>
        /// Builds a path from the top down to this item. For example, for node "Temp" under
        /// "Boiler" under "Objects" under the root, with separator ".", the result is
        /// "Root.Objects.Boiler.Temp". Without a ReferenceDescriptionDisplayItem parent the result
        /// is the display name alone, and any exception also falls back to the display name.
        /// </summary>
        public string GetAliasName()
        {
            try
            {
                string aliasName = this.DisplayName;
                string separator = ApplicationManagement.MonitoredItemAliasNameSeparator;

                ReferenceDescriptionDisplayItem parentItem = this.Parent as ReferenceDescriptionDisplayItem;
                while (parentItem != null)
                {
                    // Reference-level items are passed over, so only node names enter the alias.
                    if (parentItem.IsAReferenceTypeDisplayItem)
                    {
                        parentItem = parentItem.Parent as ReferenceDescriptionDisplayItem;
                        continue;
                    }

                    // The walk ends at the first ancestor that is the root, has no display name or
                    // is shown as "Root"; that ancestor contributes "Root".
                    if (parentItem.IsRootDisplayItem || parentItem.ReferenceDescription.DisplayName == null || parentItem.ReferenceDescription.DisplayName.Text == "Root")
                    {
                        aliasName = "Root" + separator + aliasName;
                        break;
                    }
                    else
                    {
                        aliasName = parentItem.ReferenceDescription.DisplayName.Text + separator + aliasName;
                        parentItem =  parentItem.Parent as ReferenceDescriptionDisplayItem;
                    }
                }

                return aliasName;
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.StackTrace, "ReferenceDescriptionDisplayItem.GetAliasName", "No alias available: " + exception.Message, exception);
                return this.DisplayName;
            }
        }
        #endregion

    }
}
