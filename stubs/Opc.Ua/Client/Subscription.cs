// Stand-in for the OPC UA stack (Opc.Ua.Client): subscriptions and monitored items. A created subscription
// publishes on a timer thread at its publishing interval; data changes and events reach each item's
// Notification event.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ServerMonitoredItem = Opc.Ua.Server.MonitoredItem;
using ServerSession = Opc.Ua.Server.Session;
using ServerSubscription = Opc.Ua.Server.Subscription;

namespace Opc.Ua.Client
{
    /// <summary>Named by Calrito.Opc.Ua.Sdk.Client's delegates; nothing raises it here.</summary>
    public class SubscriptionStateChangedEventArgs : EventArgs { }

    public class MonitoredItemNotificationEventArgs : EventArgs
    {
        public MonitoredItemNotificationEventArgs(object notificationValue) { NotificationValue = notificationValue; }
        /// <summary>A MonitoredItemNotification or an EventFieldList.</summary>
        public object NotificationValue { get; private set; }
    }

    public delegate void MonitoredItemNotificationEventHandler(MonitoredItem monitoredItem, MonitoredItemNotificationEventArgs e);

    public class Subscription
    {
        private readonly List<MonitoredItem> m_items = new List<MonitoredItem>();
        private readonly object m_publishLock = new object();
        private ServerSubscription m_subscription;
        private Timer m_timer;

        public Subscription()
        {
            DisplayName = "Subscription";
            PublishingInterval = 1000;
            KeepAliveCount = 10;
            LifetimeCount = 1000;
            PublishingEnabled = true;
            TimestampsToReturn = TimestampsToReturn.Both;
        }

        public string DisplayName { get; set; }
        public int PublishingInterval { get; set; }
        public uint KeepAliveCount { get; set; }
        public uint LifetimeCount { get; set; }
        public uint MaxNotificationsPerPublish { get; set; }
        public byte Priority { get; set; }
        public bool PublishingEnabled { get; set; }
        public TimestampsToReturn TimestampsToReturn { get; set; }
        public Session Session { get; internal set; }
        public uint Id { get { return m_subscription != null ? m_subscription.Id : 0; } }
        public bool Created { get { return m_subscription != null; } }
        public double CurrentPublishingInterval { get; private set; }
        public uint CurrentKeepAliveCount { get; private set; }
        public uint CurrentLifetimeCount { get; private set; }
        public IEnumerable<MonitoredItem> MonitoredItems { get { lock (m_items) return m_items.ToList(); } }

        public void AddItem(MonitoredItem item)
        {
            lock (m_items) { if (m_items.Contains(item)) return; m_items.Add(item); }
        }

        public void RemoveItem(MonitoredItem item) { RemoveItems(new[] { item }); }

        /// <summary>Removes items from the subscription; created ones are deleted on the server by the next ApplyChanges.</summary>
        public void RemoveItems(IEnumerable<MonitoredItem> items)
        {
            lock (m_items) foreach (MonitoredItem item in items.ToList()) { m_items.Remove(item); if (item.Created) m_deleted.Add(item); }
        }

        private readonly List<MonitoredItem> m_deleted = new List<MonitoredItem>();

        public MonitoredItem FindItemByClientHandle(uint clientHandle) { lock (m_items) return m_items.FirstOrDefault(i => i.ClientHandle == clientHandle); }

        private ServerSubscription CreatedServerSubscription
        {
            get
            {
                if (Session == null) throw new ServiceResultException(StatusCodes.BadSessionIdInvalid, "The subscription has not been added to a session.");
                Session.ServerSession.Touch();
                if (m_subscription == null) throw new ServiceResultException(StatusCodes.BadSubscriptionIdInvalid, "The subscription has not been created.");
                return m_subscription;
            }
        }

        /// <summary>Creates the subscription on the server, with its items, and starts publishing.</summary>
        public void Create()
        {
            if (Created) throw new ServiceResultException(StatusCodes.BadInvalidState, "Subscription has already been created.");
            if (Session == null) throw new ServiceResultException(StatusCodes.BadSessionIdInvalid, "The subscription has not been added to a session.");
            ServerSession session = Session.ServerSession;
            // The stack's Create sends a CreateSubscription request through the session, and
            // notifications arrive through the session's shared publish requests. This stub
            // instead calls the in-process server's SubscriptionManager directly and polls it with
            // its own timer at the revised interval.
            m_subscription = Session.ServerInstance.SubscriptionManager.Create(session, PublishingInterval, LifetimeCount, KeepAliveCount, MaxNotificationsPerPublish, PublishingEnabled);
            CopyRevisedSettings();
            CreateItems();
            m_timer = new Timer(OnPublish, null, (int)CurrentPublishingInterval, (int)CurrentPublishingInterval);
        }

        private void CopyRevisedSettings()
        {
            CurrentPublishingInterval = m_subscription.PublishingInterval;
            CurrentKeepAliveCount = m_subscription.MaxKeepAliveCount;
            CurrentLifetimeCount = m_subscription.LifetimeCount;
        }

        /// <summary>Sends the changed settings to the server.</summary>
        public void Modify()
        {
            ServerSubscription subscription = CreatedServerSubscription;
            lock (Session.ServerInstance.Lock) subscription.Modify(PublishingInterval, LifetimeCount, KeepAliveCount, MaxNotificationsPerPublish);
            CopyRevisedSettings();
            if (m_timer != null) m_timer.Change((int)CurrentPublishingInterval, (int)CurrentPublishingInterval);
        }

        public void SetPublishingMode(bool enabled)
        {
            CreatedServerSubscription.PublishingEnabled = enabled;
            PublishingEnabled = enabled;
        }

        /// <summary>Deletes the subscription on the server; silent swallows the errors.</summary>
        public void Delete(bool silent)
        {
            try
            {
                ServerSubscription subscription = CreatedServerSubscription;
                Stop();
                Session.ServerInstance.SubscriptionManager.Delete(subscription);
            }
            catch (ServiceResultException) { if (!silent) throw; }
            finally { Stop(); m_subscription = null; lock (m_items) foreach (MonitoredItem item in m_items) item.SetStatus(null, null); }
        }

        internal void Stop()
        {
            lock (m_publishLock) { if (m_timer != null) m_timer.Dispose(); m_timer = null; }
        }

        public IList<MonitoredItem> CreateItems()
        {
            ServerSubscription subscription = CreatedServerSubscription;
            List<MonitoredItem> created = new List<MonitoredItem>();
            foreach (MonitoredItem item in MonitoredItems.Where(i => !i.Created))
            {
                try
                {
                    ReadValueId itemToMonitor = new ReadValueId { NodeId = item.ResolvedNodeId, AttributeId = item.AttributeId, IndexRange = item.IndexRange, DataEncoding = item.Encoding };
                    item.SetStatus(subscription.CreateItem(itemToMonitor, item.MonitoringMode, item.ClientHandle, item.SamplingInterval, item.Filter, item.QueueSize, item.DiscardOldest, TimestampsToReturn), null);
                    created.Add(item);
                }
                catch (ServiceResultException e) { item.SetStatus(null, e.Result); }
            }
            return created;
        }

        public IList<MonitoredItem> ModifyItems()
        {
            ServerSubscription subscription = CreatedServerSubscription;
            List<MonitoredItem> modified = new List<MonitoredItem>();
            foreach (MonitoredItem item in MonitoredItems.Where(i => i.Created && i.AttributesModified))
            {
                try
                {
                    ServerMonitoredItem serverItem = subscription.Find(item.Status.Id);
                    lock (Session.ServerInstance.Lock) serverItem.Modify(item.MonitoringMode, item.ClientHandle, item.SamplingInterval, item.Filter, item.QueueSize, item.DiscardOldest);
                    item.SetStatus(serverItem, null);
                    modified.Add(item);
                }
                catch (ServiceResultException e) { item.Status.Error = e.Result; }
            }
            return modified;
        }

        public IList<MonitoredItem> DeleteItems()
        {
            ServerSubscription subscription = CreatedServerSubscription;
            List<MonitoredItem> deleted;
            lock (m_items) { deleted = m_deleted.ToList(); m_deleted.Clear(); }
            foreach (MonitoredItem item in deleted)
            {
                // Errors from the server are dropped here and the status is cleared. The stack
                // records each item's delete result in its status.
                try { subscription.DeleteItem(item.Status.Id); } catch (ServiceResultException) { }
                item.SetStatus(null, null);
            }
            return deleted;
        }

        /// <summary>Sets the monitoring mode of created items; the result of each item, in order.</summary>
        public List<ServiceResult> SetMonitoringMode(MonitoringMode monitoringMode, IList<MonitoredItem> monitoredItems)
        {
            ServerSubscription subscription = CreatedServerSubscription;
            List<ServiceResult> results = new List<ServiceResult>();
            foreach (MonitoredItem item in monitoredItems)
            {
                try
                {
                    ServerMonitoredItem serverItem = subscription.Find(item.Status.Id);
                    serverItem.MonitoringMode = monitoringMode;
                    item.MonitoringMode = monitoringMode;
                    item.SetStatus(serverItem, null);
                    results.Add(ServiceResult.Good);
                }
                catch (ServiceResultException e) { results.Add(e.Result); }
            }
            return results;
        }

        /// <summary>The timer's publish: fetches messages while the server has more and hands them out.</summary>
        private void OnPublish(object state)
        {
            if (!Monitor.TryEnter(m_publishLock)) return;
            try
            {
                if (m_timer == null) return;
                bool more = true;
                while (more && m_subscription != null)
                {
                    NotificationMessage message;
                    try
                    {
                        Session.ServerSession.Touch();
                        message = m_subscription.Publish(out more);
                    }
                    catch (ServiceResultException)
                    {
                        return;
                    }
                    if (message == null) return;
                    try { Deliver(message); }
                    catch (Exception e) { Utils.Trace(e, "Error while processing a notification message of subscription {0}.", Id); }
                }
            }
            finally { Monitor.Exit(m_publishLock); }
        }

        private void Deliver(NotificationMessage message)
        {
            foreach (MonitoredItemNotification change in message.GetDataChanges()) NotifyItem(change.ClientHandle, change, message);
            foreach (EventFieldList fields in message.GetEvents()) NotifyItem(fields.ClientHandle, fields, message);
        }

        private void NotifyItem(uint clientHandle, object notification, NotificationMessage message)
        {
            MonitoredItem item = FindItemByClientHandle(clientHandle);
            if (item != null) item.OnNotification(notification, message);
        }
    }

    public class MonitoredItemStatus
    {
        public uint Id { get; internal set; }
        public bool Created { get; internal set; }
        public ServiceResult Error { get; internal set; }
        public double SamplingInterval { get; internal set; }
        public uint QueueSize { get; internal set; }
    }

    /// <summary>A monitored item: an attribute of a node for data changes, or the EventNotifier of an object for events.</summary>
    public class MonitoredItem
    {
        private static long s_lastClientHandle;
        private NodeId m_startNodeId = NodeId.Null;
        private uint m_attributeId = Attributes.Value;
        private MonitoringMode m_monitoringMode = MonitoringMode.Reporting;
        private int m_samplingInterval = -1;
        private MonitoringFilter m_filter;
        private uint m_queueSize;
        private bool m_discardOldest = true;

        public MonitoredItem() : this((uint)Interlocked.Increment(ref s_lastClientHandle)) { }

        public MonitoredItem(uint clientHandle)
        {
            ClientHandle = clientHandle;
            Status = new MonitoredItemStatus();
            DisplayName = "MonitoredItem";
        }

        public uint ClientHandle { get; private set; }
        public string DisplayName { get; set; }
        public NodeId StartNodeId { get { return m_startNodeId; } set { m_startNodeId = value; AttributesModified = true; } }
        /// <summary>
        /// Here ResolvedNodeId is simply StartNodeId and no browse path is resolved. The stack
        /// resolves a relative path from the start node before the item is created.
        /// </summary>
        public NodeId ResolvedNodeId { get { return m_startNodeId; } }
        public uint AttributeId { get { return m_attributeId; } set { m_attributeId = value; AttributesModified = true; } }
        public string IndexRange { get; set; }
        public QualifiedName Encoding { get; set; }
        public MonitoringMode MonitoringMode { get { return m_monitoringMode; } set { m_monitoringMode = value; AttributesModified = true; } }
        public int SamplingInterval { get { return m_samplingInterval; } set { m_samplingInterval = value; AttributesModified = true; } }
        public MonitoringFilter Filter { get { return m_filter; } set { m_filter = value; AttributesModified = true; } }
        public uint QueueSize { get { return m_queueSize; } set { m_queueSize = value; AttributesModified = true; } }
        public bool DiscardOldest { get { return m_discardOldest; } set { m_discardOldest = value; AttributesModified = true; } }
        public bool AttributesModified { get; private set; }
        public MonitoredItemStatus Status { get; private set; }
        public bool Created { get { return Status.Created; } }
        public NotificationMessage LastMessage { get; private set; }

        public event MonitoredItemNotificationEventHandler Notification;

        internal void SetStatus(ServerMonitoredItem serverItem, ServiceResult error)
        {
            Status.Created = serverItem != null;
            Status.Id = serverItem != null ? serverItem.Id : 0;
            Status.Error = error;
            if (serverItem == null) return;
            Status.SamplingInterval = serverItem.SamplingInterval;
            Status.QueueSize = serverItem.QueueSize;
            AttributesModified = false;
        }

        internal void OnNotification(object notification, NotificationMessage message)
        {
            LastMessage = message;
            MonitoredItemNotificationEventHandler handler = Notification;
            if (handler != null) handler(this, new MonitoredItemNotificationEventArgs(notification));
        }
    }
}
