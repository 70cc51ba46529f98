/*
 * Makes a lazily loaded tree node for picking event fields in an event filter. Each node starts
 * with one shared "Browsing..." placeholder child. LoadChildren starts a background worker that
 * asks the session's BrowseHandler for the event types under the node. On completion, the UI
 * dispatcher replaces the placeholder with child nodes. Variable children become property leaves,
 * and they share the parent's Filter and include flag. Those property children are then checked
 * when the filter's select operands name them for this node's event type.
 */
using Opc.Ua;
using Calrito.Opc.Client.ControlLibrary.TreeViewLoadOnDemand;
using Calrito.Opc.Ua.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calrito.Opc.Client.Model.Project
{
    public class EventFilterDisplayItem : BaseTreeViewDisplayItem
    {
        private EventFilterEx _eventFilter;
        /// <summary>
        /// This placeholder is a single static instance shared by every item, and it is recognised
        /// by reference. It is built with the parameterless constructor, so it has no placeholder
        /// of its own.
        /// </summary>
        private static readonly EventFilterDisplayItem _dummyChild = new EventFilterDisplayItem()
        {
            DisplayName = "Browsing...",
            IsProcessing = true
        };
        private SessionDisplayItem _sessionDisplayItem;
        private System.ComponentModel.BackgroundWorker _backgroundWorker;
        private IList<ReferenceDescriptionEx> _browseResult;
        public bool _includeSelectFieldsInBrowse;
        private ReferenceDescriptionEx _referenceDescription;
        private bool _isProperty;
        private bool _browseInProgress = false;

        public EventFilterDisplayItem()
            : base(null, true)
        {
        }

        public EventFilterDisplayItem(BaseTreeViewDisplayItem parent, ReferenceDescriptionEx referenceDescription, SessionDisplayItem sessionDisplayItem)
            : base(parent, true)
        {
            // Every browsable item starts with the placeholder, so the tree shows an expander
            // before anything is loaded.
            Children.Add(_dummyChild);
            _referenceDescription = referenceDescription;
            _sessionDisplayItem = sessionDisplayItem;

            if (_backgroundWorker == null)
            {
                _backgroundWorker = new System.ComponentModel.BackgroundWorker();
                // Each item has its own worker, so items can load independently.
                _backgroundWorker.DoWork += BackgroundWorker_DoWork;
                _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
                _backgroundWorker.WorkerSupportsCancellation = true;
            }
        }

        private void BackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                BrowseInProgress = true;
                Browse();
            }
            finally
            {
                // The flag is cleared in finally, so an exception from Browse still resets it; the
                // exception then arrives in RunWorkerCompleted as e.Error.
                BrowseInProgress = false;
            }
        }

        public void Browse()
        {
            // The plain NodeId is rebuilt from the identifier and namespace index of the
            // reference's target. The include flag is passed on, and the result is cached in
            // _browseResult for CreateChildrenAfterBrowse.
            var descriptions = _sessionDisplayItem.Session.BrowseHandler.GetEventTypes(new NodeId(this.ReferenceDescription.NodeId.Identifier, this.ReferenceDescription.NodeId.NamespaceIndex), IncludeSelectFieldsInBrowse).ToArray();
            _browseResult = descriptions.Select(t => new ReferenceDescriptionEx(t)).ToList();
        }

        private void BackgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A failed browse is logged and keeps the placeholder, so the item stays unloaded and can be
            // browsed again.
            if (e.Error != null)
            {
                ApplicationManagement.Log(TraceMasks.Error, "EventFilterDisplayItem browse error: ", e.Error.Message, e.Error);
                return;
            }
            // The children are bound to the UI, so they are rebuilt on the application dispatcher.
            // SetCheckedFields runs second because it walks the children just created.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
             {
                 CreateChildrenAfterBrowse();
                 SetCheckedFields();
             }));
        }




        /// <summary>
        /// Gets the filter associated with this display item.
        /// </summary>
        public EventFilterEx Filter { get { return _eventFilter; } set { _eventFilter = value; } }

        /// <summary>
        /// Gets the reference description associated with this display item.
        /// </summary>
        public ReferenceDescriptionEx ReferenceDescription
        {
            get { return _referenceDescription; }
        }

        /// <summary>
        /// Gets or sets if the fields from the select clause should be included in the browse.
        /// </summary>
        public bool IncludeSelectFieldsInBrowse
        {
            get
            {
                return _includeSelectFieldsInBrowse;
            }

            set
            {
                if (_includeSelectFieldsInBrowse != value)
                {
                    _includeSelectFieldsInBrowse = value;
                    OnPropertyChanged("IncludeSelectFieldsInBrowse");
                }
            }
        }

        /// <summary>
        /// Gets or sets if the display item represents a property.
        /// </summary>
        public bool IsProperty
        {
            get { return _isProperty; }
            set
            {
                if (_isProperty != value)
                {
                    _isProperty = value;

                    // Properties are leaves: the placeholder is removed, and LoadChildren never
                    // browses them.
                    Children.Remove(_dummyChild);

                    OnPropertyChanged("IsProperty");
                }
            }
        }

        /// <summary>
        /// Gets if the display item represents a type definition.
        /// </summary>
        public bool IsObjectType
        {
            get
            {
                if (_referenceDescription == null)
                    return false;

                return _referenceDescription.NodeClass == NodeClass.ObjectType;
            }
        }

        /// <summary>
        /// Gets if the display item represents an object.
        /// </summary>
        public bool IsObject
        {
            get
            {
                if (_referenceDescription == null)
                    return false;

                return _referenceDescription.NodeClass == NodeClass.Object;
            }
        }

        public bool? IsChecked
        {
            get; set;

        }

        public EventFilterDisplayItem DummyChild
        {
            get { return _dummyChild; }
        }

        public SessionDisplayItem SessionDisplayItem
        {
            get { return _sessionDisplayItem; }
        }

        /// <summary>
        /// Gets the display name for the item.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (_referenceDescription == null)
                    return base.DisplayName;

                return _referenceDescription.DisplayName.Text;
            }
        }

        /// <summary>
        /// Checks if any targets have been loaded.
        /// </summary>
        public override bool HasNoChildrenLoaded
        {
            // The placeholder is always the first child while it is present, so checking index 0
            // is enough.
            get { return Children.Count == 0 || Children[0] == DummyChild; }
        }

        public bool BrowseInProgress
        {
            get { return _browseInProgress; }
            set
            {
                _browseInProgress = value;
                OnPropertyChanged("BrowseInProgress");
            }
        }

        protected override void LoadChildren()
        {

            // The browse is skipped while the item is processing, while its worker is busy, or
            // when the item is a property. This stops repeated expansion from starting overlapping
            // browses.
            if (!base.IsProcessing && !_backgroundWorker.IsBusy && !IsProperty)
                _backgroundWorker.RunWorkerAsync();
        }

        public void CreateChildrenAfterBrowse()
        {
            // The placeholder is removed even when the browse returned nothing, so an empty result
            // leaves the item with no children.
            Children.Remove(DummyChild);

            if (_browseResult != null && _browseResult.Count > 0)
            {
                foreach (var d in _browseResult)
                {
                    var child = new EventFilterDisplayItem(this, d, _sessionDisplayItem);
                    // Only Variable results become property leaves; other node classes keep their
                    // placeholder and can be expanded in turn.
                    child.IsProperty = d.NodeClass == NodeClass.Variable;
                    child.IncludeSelectFieldsInBrowse = IncludeSelectFieldsInBrowse;
                    child.Filter = Filter;
                    Children.Add(child);
                }
            }

            OnPropertyChanged("Children");
        }

        private void SetCheckedFields()
        {
            // BaseEvent children of ObjectType need to be anaylse manually (for exaplme, if a new field was added and a event(children of object type node) containts this new field)
            // lazy loading - set only field that are accessible with GetEventTypes
            foreach (var child in this.Children.Where(t=>((EventFilterDisplayItem)t).IsProperty && !((EventFilterDisplayItem)t).IsChecked.HasValue))
            {
                var item =  (EventFilterDisplayItem)child;
                // A field counts as selected when a select operand has this node's event type and
                // the child's browse name. Filter must be set before this runs.
                var res = Filter.SelectOperandList.FirstOrDefault(t => EqualsNodeId(t.EventTypeId) && t.PropertyName.Equals(item.ReferenceDescription.BrowseName));
                // Only children whose IsChecked is still null are set here, so values already
                // chosen are kept.
                item.IsChecked = res != null;
            }
        }

        private bool EqualsNodeId(NodeId val)
        {
            // The namespace index must be equal, and the identifiers are compared as strings.
            if (val.NamespaceIndex == this.ReferenceDescription.NodeId.NamespaceIndex && val.Identifier.ToString().Equals(this.ReferenceDescription.NodeId.Identifier.ToString()))
                return true;
            return false;
        }

        public void SetExpandWithoutBrowse()
        {
            // The backing field is set directly and the notification raised here, so the item
            // shows as expanded without going through the IsExpanded setter.
            _isExpanded = true;
            OnPropertyChanged("IsExpanded");
        }
    }

}
