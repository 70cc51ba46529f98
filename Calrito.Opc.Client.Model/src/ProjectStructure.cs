namespace Calrito.Opc.Client.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using global::Opc.Ua;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.Model.Resources;
    using Calrito.Opc.Client.UIModel.AdvancedCollections;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Client;

    /// <summary>
    /// The project: its sessions with their subscriptions, monitored items, event items and methods,
    /// what is selected in the views, and the values and events logged. One instance is shared by
    /// every view model (ModelModule registers it as a singleton).
    /// </summary>
    public class ProjectStructure : NotifyPropertyChangedObject
    {
        private static ProjectStructure _current;

        private readonly ObservableCollection<SessionDisplayItem> _sessions = new ObservableCollection<SessionDisplayItem>();
        private readonly ObservableCollection<MonitoredItemDisplayItem> _monitoredItems = new ObservableCollection<MonitoredItemDisplayItem>();
        private IList<BaseDisplayItem> _selectedItems = new List<BaseDisplayItem>();
        private bool _projectIsModified;
        private string _activeWindowTitle;
        private string _selectedItemActiveWindow;
        private int _statusBarActionIcon;
        private string _statusBarActionResult;

        public ProjectStructure()
        {
            Sessions = new ReadOnlyObservableCollection<SessionDisplayItem>(_sessions);
            MonitoredItemDisplayItems = new ReadOnlyObservableCollection<MonitoredItemDisplayItem>(_monitoredItems);
            ValuesLogList = new ObservableQueue<ValuesLogDisplayItem>(ApplicationManagement.ApplicationSettings.MaxDisplayedLogEntries);
            EventsLogList = new ObservableQueue<EventsLogDisplayItem>(ApplicationManagement.ApplicationSettings.MaxDisplayedLogEntries);
            _current = this;
        }

        /// <summary>
        /// Raised with the object that changed the selection as sender.
        /// </summary>
        public event EventHandler<EventArgs> SelectionChanged;

        #region Properties

        public ReadOnlyObservableCollection<SessionDisplayItem> Sessions { get; private set; }

        /// <summary>
        /// Every data monitored item of the project.
        /// </summary>
        public ReadOnlyObservableCollection<MonitoredItemDisplayItem> MonitoredItemDisplayItems { get; private set; }

        /// <summary>
        /// The value changes that monitored items collecting values have logged, newest first.
        /// </summary>
        public ObservableQueue<ValuesLogDisplayItem> ValuesLogList { get; private set; }

        /// <summary>
        /// The events that event items have received, newest first.
        /// </summary>
        public ObservableQueue<EventsLogDisplayItem> EventsLogList { get; private set; }

        public IList<BaseDisplayItem> SelectedItems
        {
            get { return _selectedItems; }
        }

        /// <summary>
        /// The session of the first selected item that belongs to one; null when none does.
        /// </summary>
        public SessionDisplayItem SelectedSession
        {
            get { return _selectedItems.Select(SessionOf).FirstOrDefault(s => s != null); }
        }

        /// <summary>
        /// The subscription of the first selected item that belongs to one; null when none does.
        /// </summary>
        public SubscriptionDisplayItem SelectedSubscription
        {
            get { return _selectedItems.Select(SubscriptionOf).FirstOrDefault(s => s != null); }
        }

        /// <summary>
        /// The selected sessions, subscriptions and monitored items: what Connect, Start and Stop act on.
        /// </summary>
        public IList<ProjectItemDisplayItem> SelectedStateManagementItems
        {
            get { return _selectedItems.OfType<ProjectItemDisplayItem>().ToList(); }
        }

        public IEnumerable<BaseMonitoredItemDisplayItem> SelectedMonitoredItems
        {
            get { return _selectedItems.OfType<BaseMonitoredItemDisplayItem>().ToList(); }
        }

        public bool ProjectIsModified
        {
            get { return _projectIsModified; }
            set
            {
                _projectIsModified = value;
                OnPropertyChanged("ProjectIsModified");
            }
        }

        public string ActiveWindowTitle
        {
            get { return _activeWindowTitle; }
            set
            {
                _activeWindowTitle = value;
                OnPropertyChanged("ActiveWindowTitle");
            }
        }

        /// <summary>
        /// The status text that names what is selected in the active window.
        /// </summary>
        public string SelectedItemActiveWindow
        {
            get { return _selectedItemActiveWindow; }
            set
            {
                _selectedItemActiveWindow = value;
                OnPropertyChanged("SelectedItemActiveWindow");
            }
        }

        public int StatusBarActionIcon
        {
            get { return _statusBarActionIcon; }
            set
            {
                _statusBarActionIcon = value;
                OnPropertyChanged("StatusBarActionIcon");
            }
        }

        public string StatusBarActionResult
        {
            get { return _statusBarActionResult; }
            set
            {
                _statusBarActionResult = value;
                OnPropertyChanged("StatusBarActionResult");
            }
        }

        #endregion

        #region Selection

        public void Select(object sender, BaseDisplayItem item)
        {
            Select(sender, new List<BaseDisplayItem> { item });
        }

        /// <summary>
        /// Makes the items the selection and tells the views, naming the sender.
        /// </summary>
        public void Select(object sender, IList<BaseDisplayItem> items)
        {
            _selectedItems = new List<BaseDisplayItem>(items.Where(i => i != null));
            if (_selectedItems.Count == 1)
            {
                SelectedItemActiveWindow = _selectedItems[0].Name;
            }
            else if (_selectedItems.Count > 1)
            {
                SelectedItemActiveWindow = _selectedItems[0] is ValuesLogDisplayItem ? ResModel.SelectedLogValuesOnActiveWindowTxt
                    : _selectedItems[0] is EventsLogDisplayItem ? ResModel.SelectedEventsOnActiveWindowTxt
                    : ResModel.SelectedMIsOnActiveWindowTxt;
            }
            else
            {
                SelectedItemActiveWindow = string.Empty;
            }

            OnPropertyChanged("SelectedItems");
            ProjectCommands.RaiseCanExecuteChanged();
            OnSelectionChanged(sender);
        }

        public void OnSelectionChanged(object sender)
        {
            SelectionChanged?.Invoke(sender, EventArgs.Empty);
        }

        private static SessionDisplayItem SessionOf(BaseDisplayItem item)
        {
            var subscription = SubscriptionOf(item);
            if (subscription != null)
            {
                return subscription.Session;
            }

            return item as SessionDisplayItem ?? (item as ReferenceDescriptionDisplayItem)?.SessionDisplayItem;
        }

        private static SubscriptionDisplayItem SubscriptionOf(BaseDisplayItem item)
        {
            return item as SubscriptionDisplayItem
                ?? (item as BaseMonitoredItemDisplayItem)?.Subscription
                ?? (item as MethodDisplayItem)?.Subscription;
        }

        #endregion

        #region Project file

        /// <summary>
        /// Saves the sessions and all they hold to the project file.
        /// </summary>
        public void SaveProject(string filePath)
        {
            ProjectLoader.Save(_sessions, filePath);
            ProjectIsModified = false;
        }

        /// <summary>
        /// Adds the sessions of a project file to the project; their items log into this project.
        /// </summary>
        public List<SessionDisplayItem> OpenProject(string filePath)
        {
            var sessions = ProjectLoader.Load(filePath);
            foreach (var child in sessions.SelectMany(s => s.Subscriptions).SelectMany(s => s.ChildrenItems))
            {
                var item = child as BaseMonitoredItemDisplayItem;
                if (item != null)
                {
                    item.SetCreator(this);
                    item.InitializeFromOwnMonitoredItem();
                    AddToMonitoredItems(item);
                }
            }

            ProjectIsModified = false;
            return sessions;
        }

        #endregion

        #region Create

        /// <summary>
        /// Adds a session to the project; a session the user has just made marks the project modified.
        /// </summary>
        public SessionDisplayItem CreateSession(ClientSession session, bool isNew)
        {
            var sessionItem = new SessionDisplayItem(session);
            _sessions.Add(sessionItem);
            if (isNew)
            {
                ProjectIsModified = true;
            }

            return sessionItem;
        }

        /// <summary>
        /// Adds a session read from a project file to the project.
        /// </summary>
        public static SessionDisplayItem CreateSession(ClientSession session)
        {
            return _current.CreateSession(session, false);
        }

        public SubscriptionDisplayItem CreateSubscription(SessionDisplayItem session)
        {
            var subscription = AddSubscription(new ClientSubscription(session.Session, "Subscription " + (session.Subscriptions.Count + 1)), session);
            session.IsExpanded = true;
            ProjectIsModified = true;
            return subscription;
        }

        /// <summary>
        /// Wraps the subscription and appends it to the session's subscriptions.
        /// </summary>
        public static SubscriptionDisplayItem AddSubscription(ClientSubscription subscription, SessionDisplayItem session)
        {
            var subscriptionItem = new SubscriptionDisplayItem(subscription, session);
            session.Subscriptions.Add(subscriptionItem);
            return subscriptionItem;
        }

        /// <summary>
        /// The selected subscription, else the first of the selected session, which gets one if it has none.
        /// </summary>
        public SubscriptionDisplayItem GetCurrentSubscription()
        {
            var subscription = SelectedSubscription;
            var session = SelectedSession;
            if (subscription != null || session == null)
            {
                return subscription;
            }

            return session.Subscriptions.Count > 0 ? session.Subscriptions[0] : CreateSubscription(session);
        }

        /// <summary>
        /// Creates a data monitored item that logs into this project; with addToUi it is shown at once,
        /// else the caller shows it later with AddMonitoredItemsToUIStructures.
        /// </summary>
        public MonitoredItemDisplayItem CreateMonitoredItem(SubscriptionDisplayItem subscription, string alias, ExpandedNodeId nodeId, NodeClass nodeClass, bool addToUi)
        {
            var monitoredItem = new ClientMonitoredItem(subscription.Subscription, ToNodeId(nodeId), alias, nodeClass == NodeClass.Object ? Attributes.EventNotifier : Attributes.Value, null);
            var item = new MonitoredItemDisplayItem(monitoredItem, subscription, this);
            item.InitializeFromOwnMonitoredItem();
            if (addToUi)
            {
                AddMonitoredItemsToUIStructures(new List<MonitoredItemDisplayItem> { item });
            }

            ProjectIsModified = true;
            return item;
        }

        public void AddMonitoredItemsToUIStructures(List<MonitoredItemDisplayItem> monitoredItems)
        {
            foreach (var item in monitoredItems)
            {
                item.Subscription.ChildrenItems.Add(item);
                item.Subscription.IsExpanded = true;
                AddToMonitoredItems(item);
            }
        }

        /// <summary>
        /// A placeholder item shown while the node it will stand for is being looked at.
        /// </summary>
        public MonitoredItemDisplayItem AddDummyMonitorItem(SubscriptionDisplayItem subscription, NodeClass nodeClass)
        {
            var item = CreateMonitoredItem(subscription, "...", null, nodeClass, true);
            item.IsProcessing = true;
            return item;
        }

        /// <summary>
        /// Turns the placeholder (a new one when none is given) into a monitored item of the browsed node.
        /// </summary>
        public void CreateProcessingMonitoredItem(SubscriptionDisplayItem subscription, ReferenceDescriptionDisplayItem node, MonitoredItemDisplayItem dummyItem)
        {
            var item = dummyItem ?? AddDummyMonitorItem(subscription, node.NodeClass);
            item.StartProcessing(node.ReferenceDescription.NodeId, node.GetAliasName());
            ProjectIsModified = true;
        }

        /// <summary>
        /// Puts an event item of the node in the placeholder's place.
        /// </summary>
        public void CreateProcessingEventItem(SubscriptionDisplayItem subscription, string alias, ExpandedNodeId nodeId, MonitoredItemDisplayItem dummyItem)
        {
            var item = dummyItem ?? AddDummyMonitorItem(subscription, NodeClass.Object);
            item.DetachEventsBeforeDelete();
            var eventItem = new EventItemDisplayItem(item.OwnMonitoredItem, subscription, this);
            int index = subscription.ChildrenItems.IndexOf(item);
            subscription.ChildrenItems[index] = eventItem;
            _monitoredItems.Remove(item);
            eventItem.StartProcessing(nodeId, alias);
            ProjectIsModified = true;
        }

        public void CreateMethod(SubscriptionDisplayItem subscription, string alias, NodeId objectId, NodeId methodId)
        {
            subscription.ChildrenItems.Add(new MethodDisplayItem(CreateMethod(subscription.Session.Session, alias, objectId, methodId), subscription));
            subscription.IsExpanded = true;
            ProjectIsModified = true;
        }

        public static ClientMethod CreateMethod(ClientSession session, string displayName, NodeId objectId, NodeId methodId)
        {
            return new ClientMethod(session, objectId, methodId, displayName);
        }

        #endregion

        #region Delete and remove

        public void DeleteSession(SessionDisplayItem session)
        {
            foreach (var subscription in session.Subscriptions.ToList())
            {
                DeleteSubscription(subscription);
            }

            session.Session.Dispose();
            _sessions.Remove(session);
            Unselect(session);
            ProjectIsModified = true;
        }

        public void DeleteSubscription(SubscriptionDisplayItem subscription)
        {
            foreach (var item in subscription.ChildrenItems.ToList())
            {
                _monitoredItems.Remove(item as MonitoredItemDisplayItem);
                (item as BaseMonitoredItemDisplayItem)?.DetachEventsBeforeDelete();
                Unselect(item);
            }

            subscription.DetachEvents();
            subscription.Session.Session.DeleteSubscriptions(new List<ClientSubscription> { subscription.Subscription });
            subscription.Session.Subscriptions.Remove(subscription);
            Unselect(subscription);
            ProjectIsModified = true;
        }

        /// <summary>
        /// Deletes the items on the server (callers run it on a worker); RemoveMonitoredItems then
        /// takes them out of the views.
        /// </summary>
        public void DeleteMonitoredItems(IEnumerable<BaseMonitoredItemDisplayItem> items)
        {
            foreach (var group in items.GroupBy(i => i.Subscription))
            {
                foreach (var item in group)
                {
                    item.DetachEventsBeforeDelete();
                }

                group.Key.Subscription.DeleteItems(group.Select(i => i.OwnMonitoredItem).ToList());
            }

            ProjectIsModified = true;
        }

        public void RemoveMonitoredItems(IEnumerable<MonitoredItemDisplayItem> items)
        {
            foreach (var item in items.ToList())
            {
                RemoveMonitoredItemFromTreeStructure(item);
            }
        }

        public void RemoveMonitoredItemFromTreeStructure(MonitoredItemDisplayItem item)
        {
            RemoveChild(item.Subscription, item);
            _monitoredItems.Remove(item);
        }

        /// <summary>
        /// A method item holds nothing on the server: deleting it only changes the project.
        /// </summary>
        public void DeleteMethod(MethodDisplayItem method)
        {
            ProjectIsModified = true;
        }

        public void RemoveMethod(MethodDisplayItem method)
        {
            RemoveChild(method.Subscription, method);
        }

        public void RemoveEvent(EventItemDisplayItem eventItem)
        {
            RemoveChild(eventItem.Subscription, eventItem);
        }

        #endregion

        /// <summary>
        /// Marks the project modified; a session item calls it when one of its items changes.
        /// </summary>
        internal static void SetModified()
        {
            if (_current != null)
            {
                _current.ProjectIsModified = true;
            }
        }

        private void AddToMonitoredItems(BaseMonitoredItemDisplayItem item)
        {
            var dataItem = item as MonitoredItemDisplayItem;
            if (dataItem != null && !_monitoredItems.Contains(dataItem))
            {
                _monitoredItems.Add(dataItem);
            }
        }

        private void RemoveChild(SubscriptionDisplayItem subscription, BaseDisplayItem item)
        {
            subscription.ChildrenItems.Remove(item);
            Unselect(item);
        }

        private void Unselect(BaseDisplayItem item)
        {
            if (_selectedItems.Contains(item))
            {
                Select(this, _selectedItems.Where(i => i != item).ToList());
            }
        }

        private static NodeId ToNodeId(ExpandedNodeId nodeId)
        {
            return nodeId == null || nodeId.Identifier == null ? NodeId.Null : new NodeId(nodeId.Identifier, nodeId.NamespaceIndex);
        }
    }
}
