namespace Calrito.Opc.Client.Model.Project
{
    using Microsoft.Practices.Prism.Commands;
    using Calrito.Opc.Client.Converters;
    using Calrito.Opc.Client.Model.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Client;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using global::Opc.Ua;

    /// <summary>
    /// Represents a item for events.
    /// </summary>
    public class EventItemDisplayItem : BaseMonitoredItemDisplayItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EventItemDisplayItem"/> class.
        /// </summary>
        /// <param name="monitoredItem">The monitored item.</param>
        /// <param name="subscription">The subscription.</param>
        internal EventItemDisplayItem(ClientMonitoredItem monitoredItem, SubscriptionDisplayItem subscription)
            : base(monitoredItem, subscription)
        {
            // The validator flag is set before UpdateRevisedValues so that the first refresh
            // already runs with validation on.
            _callThisValidator = true;
            this.UpdateRevisedValues();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventItemDisplayItem"/> class.
        /// </summary>
        /// <param name="monitoredItem">The monitored item.</param>
        /// <param name="subscription">The subscription.</param>
        /// <param name="creator"></param>
        internal EventItemDisplayItem(ClientMonitoredItem monitoredItem, SubscriptionDisplayItem subscription, ProjectStructure creator)
            : this(monitoredItem, subscription)
        {
            // Without a creator, received events are dropped in OnNotification because there is no
            // log list to enqueue them into.
            this._creator = creator;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the event filter.
        /// </summary>
        /// <value>
        /// The event filter.
        /// </value>
        public EventFilterEx EventFilter
        {
            get
            {
                return (EventFilterEx)this.OwnMonitoredItem.Filter;
            }

            // The filter is applied on a background worker so the server round trip does not block
            // the UI thread; PropertyChanged is raised only after success, so bindings keep
            // showing the old filter on failure.
            set
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += (s, args) =>
                {
                    this.OwnMonitoredItem.Filter = value;
                    // A disconnected item only stores the filter locally; it is sent to the server
                    // later, so calling ApplyFilter here would fail without a session.
                    if (this.OwnMonitoredItem.CurrentState != Opc.Ua.Client.State.Disconnected)
                    {
                        this.OwnMonitoredItem.ApplyFilter();
                    }
                };
                worker.RunWorkerCompleted += (s, args) =>
                {
                    if (args.Error != null)
                    {
                        ApplicationManagement.Log(TraceMasks.Error, "EventItemDisplayItem.EventFilter", "Set event filter " + args.Error.Message, args.Error);
                    }
                    else
                    {
                        // Marking the session modified only on success keeps a failed filter
                        // change from being reported as unsaved work.
                        this.Subscription.Session.SetSessionIsModified(this);
                        ApplicationManagement.Log(TraceMasks.Information, "EventItemDisplayItem.EventFilter", "Event filter updated successfully.", null);
                        this.OnPropertyChanged("EventFilter");
                    }
                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Create the structure of the Event. It is used for show the structure of the event type node without to subscribe.
        /// </summary>
        public EventFilterDisplayItem SelectedFilterType { get; set; }

        /// <summary>
        /// Gets or sets the path to the node new created at add item.
        /// </summary>
        public List<NodeId> LoadedFilterTypePath { get; set; }

        /// <summary>
        /// Gets or sets filter type expanded path root.
        /// </summary>
        public EventFilterDisplayItem EventFilterTypePath { get; set; }

        /// <summary>
        /// Event filter select path.
        /// </summary>
        public EventFilterDisplayItem EventFilterSelectPath { get; set; }

        #endregion

        #region Events Data Change

        /// <summary>
        /// Called when [notification].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnNotification(object sender, EventArgs e)
        {
            var notification = e as EventsNotificationEventArgs;

            if (notification != null)
            {
                // An error in one notification batch is logged and the rest of that batch is
                // skipped, so no exception reaches the stack's notification thread.
                try
                {
                    foreach (var item in notification.EventNotifications)
                    {
                        if (this._creator != null)
                        {
                            // The log item is built on the notification thread, because its
                            // constructor reads the current select clauses that match the order of
                            // item.EventFields.
                            EventsLogDisplayItem ev = new EventsLogDisplayItem(this, item.EventFields);
                            // EventsLogList is bound to the UI, so it is only changed on the
                            // dispatcher thread.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                            {
                                    _creator.EventsLogList.Enqueue(ev);
                                    ApplicationManagement.Log(TraceMasks.StackTrace, "EventItemDisplayItem.OnNotification ", "Event received for " + this.Name, null);
                            }));                            
                        }
                    }
                }
                catch (Exception exception)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "EventItemDisplayItem.OnNotification", "Notification error: " + exception.Message, exception);
                }
            }
        }

        #endregion

        #region State Change
        /// <summary>
        /// Updates itself on state changed.
        /// </summary>
        internal override void UpdateOnStateChanged()
        {
            base.UpdateOnStateChanged();
            // Result and Id come from the server state, so they are refreshed after every state
            // change.
            this.OnPropertyChanged("MonitoredItemResult");
            this.OnPropertyChanged("Id");
        }

        #endregion

        #region Methods Item

        /// <summary>
        /// Applying a custom filter to the monitored item
        /// </summary>
        /// <param name="list"> Select clause objects</param>
        /// <param name="EventTypeFilter"> EventType</param>
        public bool ApplyFilter(List<EventFilterDisplayItem> list, EventFilterDisplayItem EventTypeFilter)
        {
            EventFilterEx createdFilter = new EventFilterEx();
            try
            {
                
                // create the select clause from the checked Extra Fields
                foreach (EventFilterDisplayItem item in list)
                {
                    CreateSelectClause(item, createdFilter);
                }

                // A filter with no select clause would return no event fields, so it is rejected
                // before anything is sent.
                if (createdFilter.SelectOperandList == null || createdFilter.SelectOperandList.Count == 0)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "ApplyFilterCommand", ResModel.EmptySelectClauseFilterTxt, null);
                    return false;
                }

                NodeId filterType = null;
                if(EventTypeFilter != null)
                {
                    // The NodeId is rebuilt from identifier and namespace index so that it does
                    // not keep the namespace URI of the browsed ExpandedNodeId.
                    filterType = new NodeId(EventTypeFilter.ReferenceDescription.NodeId.Identifier, EventTypeFilter.ReferenceDescription.NodeId.NamespaceIndex);
                    createdFilter.EventTypeIdFilter = filterType;
                    this.SelectedFilterType = EventTypeFilter;
                }

                // Assigning the property starts the asynchronous apply, so true here means the
                // request was started, not that the server accepted it.
                this.EventFilter = createdFilter;
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Error, "EventItemDisplayItem.ApplyFilter", "Apply event filter " + exception.Message, exception);
            }

            // Exceptions are only logged, so this still returns true when building the filter
            // failed.
            return true;
        }

        /// <summary>
        /// Create select clause from the browsed filters.
        /// Only are created the select clauses from the fields of an non-root event type (is a property) that are checked.
        /// Is added the ObjectId and the object that contains the property.
        /// </summary>
        /// <param name="item">Event type</param>
        /// <param name="createdFilter">Event Filter</param>
        public void CreateSelectClause(EventFilterDisplayItem item, EventFilterEx createdFilter)
        {
            // Only checked property nodes produce a select clause, but children are still visited
            // so that nested properties are found.
            if (item.IsProperty)
            {
                if (item.IsChecked != null && (bool)item.IsChecked)
                {
                    EventFilterDisplayItem objectNode = item.Parent as EventFilterDisplayItem;
                    string browsePathName = item.ReferenceDescription.BrowseName.ToString();

                    // The browse path is built from the leaf upward until the owning ObjectType;
                    // for example, parent "A" and property "B" give "A/B".
                    while(objectNode != null && objectNode.ReferenceDescription.NodeClass != NodeClass.ObjectType)
                    {
                        browsePathName = objectNode.ReferenceDescription.BrowseName.ToString()+"/"+ browsePathName;
                        objectNode = objectNode.Parent as EventFilterDisplayItem;
                    }

                    // The select clause names the ObjectType ancestor that owns the property.
                    NodeId objectId = new NodeId(objectNode.ReferenceDescription.NodeId.Identifier, objectNode.ReferenceDescription.NodeId.NamespaceIndex);
                    createdFilter.AddSelectClause(objectId, browsePathName);                   
                }                
            }

            foreach (EventFilterDisplayItem child in item.Children)
            {
                CreateSelectClause(child, createdFilter);
            }
        }

        /// <summary>
        /// Expand access and event type path 
        /// </summary>
        /// <param name="EventTypesRoot"> event types root </param>
        /// <param name="tree"> Get the filter tree list - parent guid </param>
        public void SearchForPath(EventFilterDisplayItem EventTypesRoot, ObservableCollection<EventFilterDisplayItem> tree)
        {
            // With no saved path, the root is shown selected and expanded right away, with no
            // background browsing.
            if (this.LoadedFilterTypePath == null || this.LoadedFilterTypePath.Count == 0)
            {
                tree.Add(EventTypesRoot);
                EventTypesRoot.IsSelected = true;
                EventTypesRoot.IsExpanded = true;
                return;
            }
            BackgroundWorker loaderPathWorker = new BackgroundWorker();
            loaderPathWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(PathLoadingWorker_DoWork);
            loaderPathWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(PathLoadingWorker_RunWorkerCompleted);
            loaderPathWorker.WorkerSupportsCancellation = true;
            // The root is kept in a field because the worker only receives the tree collection as
            // its argument.
            EventFilterTypePath = EventTypesRoot;
            loaderPathWorker.RunWorkerAsync(tree);
        }

        /// <summary>
        /// Search recurent for the event type which is saved into the serialized subscription
        /// </summary>
        /// <param name="startingNode"> root node or the next node identified </param>
        /// <param name="pathNodeIndex"> is the index of the Loaded event NodeID </param>
        private void SearchRecursive(EventFilterDisplayItem startingNode, int pathNodeIndex)
        {
            // LoadedFilterTypePath is walked from its last entry to its first, so the last entry
            // must be the root and index 0 the saved event type.
            if (pathNodeIndex >= 0 && startingNode.ReferenceDescription.NodeId.Identifier.ToString().Equals(LoadedFilterTypePath[pathNodeIndex].Identifier.ToString()) &&
                startingNode.ReferenceDescription.NodeId.NamespaceIndex == LoadedFilterTypePath[pathNodeIndex].NamespaceIndex)
            {
                startingNode.IsSelected = true;
                this.SelectedFilterType = startingNode;

                // Each matching node is browsed synchronously because its children must exist
                // before the recursion can match the next path entry.
                startingNode.SetExpandWithoutBrowse();
                startingNode.Browse();
                startingNode.CreateChildrenAfterBrowse();

                foreach (EventFilterDisplayItem child in startingNode.Children)
                {
                    SearchRecursive(child, pathNodeIndex - 1);
                }
            }
        }

        /// <summary>
        /// Start search for path async
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> arguments </param>
        private void PathLoadingWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Search path from root node to item event 
            EventFilterDisplayItem rootNode = this.EventFilterTypePath;
            ObservableCollection<EventFilterDisplayItem> tree = e.Argument as ObservableCollection<EventFilterDisplayItem>;
            // The search starts at the last index, which is the root.
            SearchRecursive(rootNode, this.LoadedFilterTypePath.Count -1);

            // Deselect and close if path is whit dead ending tree branches; with no node of the
            // path found, nothing is selected and the tree is shown closed.
            if(this.SelectedFilterType != null && rootNode != this.SelectedFilterType)
            {
                this.SelectedFilterType.IsExpanded = false;
            }

            // Send back the tree object with the path
            e.Result = tree;
            // The path is cleared so that a later SearchForPath takes the quick branch and does
            // not reload the saved selection.
            this.LoadedFilterTypePath.Clear();
        }

        /// <summary>
        /// Slow worker on complete
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> complete arguments</param>
        private void PathLoadingWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A failed browse of the path is logged; e.Result is not read, since that would rethrow it.
            if (e.Error != null)
            {
                ApplicationManagement.Log(TraceMasks.Error, "EventItemDisplayItem path loading error: ", e.Error.Message, e.Error);
                return;
            }
            ObservableCollection<EventFilterDisplayItem> tree = e.Result as ObservableCollection<EventFilterDisplayItem>;
            // If we do not use this is possible to get cross threads while browsing the event type nodes
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    tree.Add(this.EventFilterTypePath);
                }));
        }
        #endregion

        #region Overrides BaseMonitoredItem

        /// <summary>
        /// Create monitored item in advance
        /// </summary>
        /// <param name="nodeID"> NodeID </param>
        /// <param name="name"> Name </param>
        protected override void CreateItemInProcessingMode(ExpandedNodeId nodeID, string name)
        {
            // The item is created with a null filter; a real filter is set later through
            // EventFilter.
            this._baseStateManagement = new Calrito.Opc.Ua.Client.ClientMonitoredItem(Subscription.Subscription, new global::Opc.Ua.NodeId(nodeID.Identifier, nodeID.NamespaceIndex), name, (EventFilterEx)null);
        }
        #endregion
    }

}
