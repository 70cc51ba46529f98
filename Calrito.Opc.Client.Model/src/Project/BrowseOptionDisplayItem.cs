/*
 * Holds editable OPC UA browse options for binding to a UI: node class mask, direction, subtypes,
 * result limit and a tree of reference types. Initialize stores the session and runs a background
 * worker, which copies a BrowseDescriptionEx into these properties and keeps it. When the worker
 * completes, the reference type tree is built by walking subtypes from References through the
 * session's BrowseHandler. The item whose identifier matches the options' ReferenceTypeId is
 * selected. InitReferenceTypes depends on the ReferenceTypes collection and the stored options
 * that the worker sets up, so Initialize must run first.
 */
using System;
using Calrito.Opc.Client.UIModel.MVVM;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Calrito.Opc.Ua.Client;
using Opc.Ua;

namespace Calrito.Opc.Client.Model.Project
{
    public class BrowseOptionDisplayItem : NotifyPropertyChangedObject
    {
        private const String ReferencesText = "References";
        private const String NonHierarchicalReferencesText = "NonHierarchicalReferences";
        private const String HierarchicalReferencesText = "HierarchicalReferences";
        private BackgroundWorker _worker;

        /// <summary>
        /// Used by LoadReferences to ask for the subtypes of each reference type.
        /// </summary>
        public ClientSession _session;

        /// <summary>
        /// Set by the worker and read when the tree is built, to find the reference type to
        /// preselect.
        /// </summary>
        BrowseDescriptionEx _browseOptions;

        private ObservableCollection<ReferenceTypeDisplayItem> _referenceTypes;

        private ObservableCollection<FlagsEnumValueOption> _nodeClassOptions;

        private bool _isNodeClassMaskChecked;

        private uint _nodeClassMask;

        private bool _includeReferenceSubTypes;

        private bool _browseDirectionForward;

        private bool _browseDirectionInverse;

        private bool _browseDirectionBoth;

        private ReferenceTypeDisplayItem _selectedReferenceType;

        private global::Opc.Ua.BrowseDirection _browseDirection;

        private uint _maxReferencesReturned;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BrowseOptionDisplayItem()
        {

            // One checkbox option is made for each NodeClass value except Unspecified. Each option
            // is subscribed so that ticking it recomputes NodeClassMask.
            NodeClassOptions = new ObservableCollection<FlagsEnumValueOption>();
            foreach (NodeClass value in Enum.GetValues(typeof(NodeClass)))
            {
                if (value != NodeClass.Unspecified)
                {
                    var nodeClassOption = new FlagsEnumValueOption();
                    nodeClassOption.DisplayName = value.ToString();
                    nodeClassOption.Value = (int)value;
                    NodeClassOptions.Add(nodeClassOption);
                    nodeClassOption.PropertyChanged += new PropertyChangedEventHandler(nodeClassOption_PropertyChanged);
                }
            }

            _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_WorkCompleted);
        }


        public ObservableCollection<ReferenceTypeDisplayItem> ReferenceTypes
        {
            get { return _referenceTypes; }
            set
            {
                if (this._referenceTypes != value)
                {
                    this._referenceTypes = value;
                    OnPropertyChanged("ReferenceTypes");
                }
            }
        }

        public ObservableCollection<FlagsEnumValueOption> NodeClassOptions
        {
            get { return _nodeClassOptions; }
            set
            {
                this._nodeClassOptions = value;
                OnPropertyChanged("NodeClassOptions");
            }
        }


        public bool IsNodeClassMaskChecked
        {
            get { return _isNodeClassMaskChecked; }
            // Clearing this checks every option and sets the mask to 0, so the browse is not
            // filtered by node class. Setting it true changes no option.
            set
            {
                _isNodeClassMaskChecked = value;
                if (!_isNodeClassMaskChecked)
                {
                    foreach (FlagsEnumValueOption option in NodeClassOptions)
                    {
                        option.IsChecked = true;
                    }

                    // This runs after the loop, so the mask ends at 0 even if option change
                    // handlers recomputed it on the way.
                    NodeClassMask = 0;
                }

                OnPropertyChanged("IsNodeClassMaskChecked");
            }
        }

        public uint NodeClassMask
        {
            get { return _nodeClassMask; }
            // This raises no change notification, unlike the other option properties.
            set
            {
                _nodeClassMask = value;
            }
        }

        private void nodeClassOption_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                // The mask is the OR of the values of the checked options. For example, Object (1)
                // and Variable (2) checked give 3.
                uint flag = 0;
                foreach (FlagsEnumValueOption option in NodeClassOptions)
                {
                    if (option.IsChecked)
                    {
                        flag |= (uint)option.Value;
                    }
                }

                NodeClassMask = flag;
            }
        }


        public bool IncludeReferenceSubTypes
        {
            get { return _includeReferenceSubTypes; }
            set
            {
                if (_includeReferenceSubTypes != value)
                {
                    _includeReferenceSubTypes = value;
                    OnPropertyChanged("IncludeReferenceSubTypes");
                }
            }
        }

        public bool BrowseDirectionForward
        {
            get { return _browseDirectionForward; }
            // Each of the three direction flags works like a radio button. Setting it true writes
            // the matching direction straight into the field, without raising BrowseDirection's
            // notification. Setting it false leaves the direction as it was.
            set
            {
                if (_browseDirectionForward != value)
                {
                    _browseDirectionForward = value;
                    if (_browseDirectionForward)
                    {
                        _browseDirection = global::Opc.Ua.BrowseDirection.Forward;
                    }

                    OnPropertyChanged("BrowseDirectionForward");
                }
            }
        }

        public bool BrowseDirectionInverse
        {
            get { return _browseDirectionInverse; }
            set
            {
                if (_browseDirectionInverse != value)
                {
                    _browseDirectionInverse = value;
                    if (_browseDirectionInverse)
                    {
                        _browseDirection = global::Opc.Ua.BrowseDirection.Inverse;
                    }
                    OnPropertyChanged("BrowseDirectionInverse");
                }
            }
        }

        public bool BrowseDirectionBoth
        {
            get { return _browseDirectionBoth; }
            set
            {
                if (_browseDirectionBoth != value)
                {
                    _browseDirectionBoth = value;
                    if (_browseDirectionBoth)
                    {
                        _browseDirection = global::Opc.Ua.BrowseDirection.Both;
                    }
                    OnPropertyChanged("BrowseDirectionBoth");
                }
            }
        }

        public ReferenceTypeDisplayItem SelectedReferenceType
        {
            get { return _selectedReferenceType; }
            // The new item is marked selected. The item selected before is not unmarked here.
            set
            {
                if (this._selectedReferenceType != value)
                {
                    this._selectedReferenceType = value;

                    if (_selectedReferenceType != null)
                    {
                        _selectedReferenceType.IsSelected = true;
                    }

                    OnPropertyChanged("SelectedReferenceType");
                }
            }
        }

        public global::Opc.Ua.BrowseDirection BrowseDirection
        {
            get { return _browseDirection; }
            set
            {
                if (_browseDirection != value)
                {
                    _browseDirection = value;
                    OnPropertyChanged("BrowseDirection");
                }
            }
        }

        public uint MaxReferencesReturned
        {
            get { return _maxReferencesReturned; }
            set
            {
                if (_maxReferencesReturned != value)
                {
                    _maxReferencesReturned = value;
                    OnPropertyChanged("MaxReferencesReturned");
                }
            }
        }

        public void Initialize(ClientSession session, BrowseDescriptionEx browseOptions)
        {
            _session = session;
            // BackgroundWorker throws InvalidOperationException if this is called while an earlier
            // run is still busy.
            _worker.RunWorkerAsync(browseOptions);
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on the worker thread, so the change notifications raised by the setters
            // below come from that thread.
            var options = (BrowseDescriptionEx)e.Argument;

            // A fresh collection, which InitReferenceTypes fills once the work completes.
            ReferenceTypes = new ObservableCollection<ReferenceTypeDisplayItem>();
            MaxReferencesReturned = options.MaxReferencesReturned;
            NodeClassMask = (uint)options.NodeClassMask;

            // The mask is copied to a local because setting option IsChecked may run the handler,
            // which overwrites NodeClassMask from the options.
            uint mask = NodeClassMask;
            foreach (FlagsEnumValueOption option in NodeClassOptions)
            {
                // Example: mask 3 checks Object and Variable only. Mask 0 first unchecks
                // everything, but the next line then rechecks all options and leaves the mask at
                // 0.
                option.IsChecked = mask != 0 ? ((mask & (uint)option.Value) != 0) : false;
            }
            IsNodeClassMaskChecked = NodeClassMask != 0;
            OnPropertyChanged("NodeClassOptions");

            // Only the flag for the incoming direction is set here; the other flags keep their
            // earlier values.
            switch (options.BrowseDirection)
            {
                case global::Opc.Ua.BrowseDirection.Forward: BrowseDirectionForward = true; break;
                case global::Opc.Ua.BrowseDirection.Inverse: BrowseDirectionInverse = true; break;
                case global::Opc.Ua.BrowseDirection.Both: BrowseDirectionBoth = true; break;
            }
            BrowseDirection = options.BrowseDirection;

            IncludeReferenceSubTypes = options.IncludeSubtypes;

            _browseOptions = options;

            e.Result = options;
        }

        /// <summary>
        /// The tree is built only after DoWork has created ReferenceTypes and stored
        /// _browseOptions.
        /// </summary>
        private void worker_WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            InitReferenceTypes();

            OnPropertyChanged("ReferenceTypes");
        }

        private  void InitReferenceTypes()
        {
            var rootItem = new ReferenceTypeDisplayItem(null, global::Opc.Ua.ReferenceTypeIds.References);
            rootItem.DisplayName = ReferencesText;
            ReferenceTypes.Add(rootItem);

            LoadReferences(rootItem);

            // If the session reports no subtypes of References, the two standard subtypes are
            // added by hand so the tree is never just a root.
            if (rootItem.Children.Count == 0)
            {
                var child = new ReferenceTypeDisplayItem(rootItem, global::Opc.Ua.ReferenceTypeIds.NonHierarchicalReferences);
                child.DisplayName = NonHierarchicalReferencesText;
                rootItem.Children.Add(child);

                child = new ReferenceTypeDisplayItem(rootItem, global::Opc.Ua.ReferenceTypeIds.HierarchicalReferences);
                child.DisplayName = HierarchicalReferencesText;
                rootItem.Children.Add(child);
            }

            // LoadReferences collapses every item it fills, so the root is expanded again
            // afterwards.
            rootItem.IsExpanded = true;

            // The ancestors of the preselected item are expanded so that it is visible in the
            // tree.
            if (SelectedReferenceType != null)
            {
                var parent = SelectedReferenceType.Parent as ReferenceTypeDisplayItem;

                while (parent != null)
                {
                    parent.IsExpanded = true;
                    parent = parent.Parent as ReferenceTypeDisplayItem;
                }
            }
        }

        /// <summary>
        /// Depth-first recursion, one level for each level of subtypes. Each item is compared with
        /// the options' ReferenceTypeId before its children are loaded.
        /// </summary>
        private void LoadReferences(ReferenceTypeDisplayItem parent)
        {
            // Only the identifiers are compared, as strings, so namespace indexes are ignored. If
            // several items match, the last one visited stays selected.
            if (_browseOptions.ReferenceTypeId != null && parent.ReferenceTypeId != null
                && parent.ReferenceTypeId.Identifier.ToString().Equals(_browseOptions.ReferenceTypeId.Identifier.ToString()))
            {
                SelectedReferenceType = parent;
            }

            foreach (ReferenceTypeNode referenceType in _session.BrowseHandler.GetSubTypes(parent.ReferenceTypeId))
            {
                var child = new ReferenceTypeDisplayItem(parent, referenceType);
                parent.Children.Add(child);

                LoadReferences(child);
            }

            parent.IsExpanded = false;
        }
    }
}
