using System;
using System.Collections.Generic;
using System.Linq;
using Opc.Ua;
using Opc.Ua.Client;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// A monitored item of a subscription: an attribute of a node (data item) or the events of a
    /// notifier (event item). Connect creates it on the server, reporting when active (Reporting)
    /// and otherwise sampling or disabled as ConnectedIsSampling says (Sampling). Data changes
    /// and events arrive through DataChangesReceived and EventsReceived.
    /// </summary>
    public class ClientMonitoredItem : BaseStateManagement
    {
        private MonitoredItem m_item;
        private int m_samplingInterval;
        private uint m_queueSize;
        private bool m_discardOldest = true;
        private bool m_connectedIsSampling;

        /// <summary>
        /// A data item for an attribute of a node (and an index range of its value, or null).
        /// </summary>
        public ClientMonitoredItem(ClientSubscription subscription, NodeId nodeId, string displayName, uint attributeId, string indexRange)
            : this(subscription, nodeId, displayName, attributeId, 250, 1)
        {
            IndexRange = indexRange;
        }

        /// <summary>
        /// An event item for a notifier; without a filter it selects the common fields of
        /// BaseEventType.
        /// </summary>
        public ClientMonitoredItem(ClientSubscription subscription, NodeId nodeId, string displayName, EventFilterEx filter)
            : this(subscription, nodeId, displayName, Attributes.EventNotifier, 0, 1000)
        {
            if (filter == null)
            {
                filter = new EventFilterEx();
                foreach (string field in new[] { "EventId", "EventType", "SourceName", "Time", "Message", "Severity" })
                {
                    filter.AddSelectClause(ObjectTypeIds.BaseEventType, field);
                }
            }

            Filter = filter;
        }

        private ClientMonitoredItem(ClientSubscription subscription, NodeId nodeId, string displayName, uint attributeId, int samplingInterval, uint queueSize)
        {
            Subscription = subscription;
            NodeId = nodeId;
            DisplayName = displayName;
            AttributeId = attributeId;
            m_samplingInterval = samplingInterval;
            m_queueSize = queueSize;
            Error = StatusCodes.Good;
            subscription.Add(this);
        }

        public ClientSubscription Subscription { get; private set; }

        public NodeId NodeId { get; set; }

        public string DisplayName { get; set; }

        public uint AttributeId { get; set; }

        public string IndexRange { get; set; }

        /// <summary>The requested sampling interval in milliseconds; set while connected, it is sent at once.</summary>
        public int SamplingInterval
        {
            get { return m_samplingInterval; }
            set { m_samplingInterval = value; Modify(); }
        }

        public uint QueueSize
        {
            get { return m_queueSize; }
            set { m_queueSize = value; Modify(); }
        }

        public bool DiscardOldest
        {
            get { return m_discardOldest; }
            set { m_discardOldest = value; Modify(); }
        }

        /// <summary>The sampling interval the server uses; the requested one while disconnected.</summary>
        public double RevisedSamplingInterval
        {
            get { return m_item != null ? m_item.Status.SamplingInterval : m_samplingInterval; }
        }

        public uint RevisedQueueSize
        {
            get { return m_item != null ? m_item.Status.QueueSize : m_queueSize; }
        }

        /// <summary>
        /// The filter (a DataChangeFilter, or an EventFilterEx for an event item); ApplyFilter
        /// sends it to the server.
        /// </summary>
        public MonitoringFilter Filter { get; set; }

        /// <summary>
        /// True when the item samples while connected and not active; false disables it then.
        /// </summary>
        public bool ConnectedIsSampling
        {
            get { return m_connectedIsSampling; }
            set
            {
                m_connectedIsSampling = value;
                if (m_item != null && CurrentState == State.Sampling)
                {
                    SetMode(false);
                }
            }
        }

        /// <summary>The server's id of the item; 0 while it does not exist.</summary>
        public uint ServerHandle
        {
            get { return m_item != null ? m_item.Status.Id : 0; }
        }

        /// <summary>The result of the item's last creation or change on the server.</summary>
        public StatusCode Error { get; private set; }

        /// <summary>The node's data type, read by ReadDatatype.</summary>
        public NodeId DataType { get; private set; }

        /// <summary>The node's value rank, read by ReadDatatype.</summary>
        public int ValueRank { get; private set; }

        /// <summary>The last value received.</summary>
        public DataValueEx LastValue { get; private set; }

        public event EventHandler<DataChangesNotificationEventArgs> DataChangesReceived;

        public event EventHandler<EventsNotificationEventArgs> EventsReceived;

        /// <summary>
        /// Reads the data type and value rank of the node.
        /// </summary>
        public void ReadDatatype()
        {
            DataValueEx dataType = Subscription.Session.Read(new ReadValueId { NodeId = NodeId, AttributeId = Attributes.DataType });
            DataValueEx valueRank = Subscription.Session.Read(new ReadValueId { NodeId = NodeId, AttributeId = Attributes.ValueRank });
            DataType = dataType.Value as NodeId;
            ValueRank = valueRank.Value is int rank ? rank : ValueRanks.Any;
        }

        /// <summary>
        /// Sends Filter to the server; a filter the server refuses is thrown.
        /// </summary>
        public void ApplyFilter()
        {
            Modify();
        }

        /// <summary>
        /// Writes a value to the item's attribute (and index range).
        /// </summary>
        public StatusCode Write(DataValue value)
        {
            return Subscription.Session.Write(new WriteValue { NodeId = NodeId, AttributeId = AttributeId, IndexRange = IndexRange, Value = value });
        }

        private void Modify()
        {
            MonitoredItem item = m_item;
            if (item != null)
            {
                Apply(item);
                Subscription.CoreSubscription.ModifyItems();
                Check(item.Status.Error);
            }
        }

        private void Apply(MonitoredItem item)
        {
            item.SamplingInterval = m_samplingInterval;
            item.QueueSize = m_queueSize;
            item.DiscardOldest = m_discardOldest;
            item.Filter = Filter;
        }

        private void SetMode(bool active)
        {
            ServiceResult result = Subscription.CoreSubscription.SetMonitoringMode(Mode(active), new[] { m_item })[0];
            Check(result);
        }

        private MonitoringMode Mode(bool active)
        {
            return active ? MonitoringMode.Reporting : m_connectedIsSampling ? MonitoringMode.Sampling : MonitoringMode.Disabled;
        }

        /// <summary>
        /// Keeps a result as Error and throws a bad one.
        /// </summary>
        private void Check(ServiceResult result)
        {
            Error = result != null ? result.StatusCode : new StatusCode(StatusCodes.Good);
            if (ServiceResult.IsBad(result))
            {
                throw new ServiceResultException(result.StatusCode.Code, result.ToString());
            }
        }

        #region State
        protected override State ActiveState
        {
            get { return State.Reporting; }
        }

        protected override State InactiveState
        {
            get { return State.Sampling; }
        }

        protected override bool ParentConnected
        {
            get { return Subscription.Exists; }
        }

        protected override IEnumerable<BaseStateManagement> Children
        {
            get { return Enumerable.Empty<BaseStateManagement>(); }
        }

        protected override void ConnectCore(bool exists, bool active)
        {
            if (exists)
            {
                SetMode(active);
                return;
            }

            MonitoredItem item = new MonitoredItem { DisplayName = DisplayName, StartNodeId = NodeId, AttributeId = AttributeId, IndexRange = IndexRange, MonitoringMode = Mode(active) };
            Apply(item);
            item.Notification += OnNotification;
            Subscription core = Subscription.CoreSubscription;
            core.AddItem(item);
            core.CreateItems();
            if (!item.Created)
            {
                item.Notification -= OnNotification;
                core.RemoveItem(item);
            }
            else
            {
                m_item = item;
            }

            Check(item.Status.Error);
        }

        protected override void DisconnectCore()
        {
            Subscription core = Subscription.CoreSubscription;
            core.RemoveItem(m_item);
            core.DeleteItems();
        }

        protected override void OnLost()
        {
            if (m_item != null)
            {
                m_item.Notification -= OnNotification;
                m_item = null;
            }
        }
        #endregion

        /// <summary>
        /// Hands a data change (decoded, as LastValue) or an event to the listeners.
        /// </summary>
        private void OnNotification(MonitoredItem item, MonitoredItemNotificationEventArgs e)
        {
            uint sequenceNumber = item.LastMessage != null ? item.LastMessage.SequenceNumber : 0;
            MonitoredItemNotification change = e.NotificationValue as MonitoredItemNotification;
            if (change != null)
            {
                DataValue value = Subscription.Session.Decode(change.Value);
                DataValueEx lastValue = new DataValueEx(value);
                lastValue.TryConvertToEnumValue(Subscription.Session, DataType, ValueRank);
                LastValue = lastValue;

                EventHandler<DataChangesNotificationEventArgs> handler = DataChangesReceived;
                if (handler != null)
                {
                    handler(this, new DataChangesNotificationEventArgs(new List<MonitoredItemNotificationEx> { new MonitoredItemNotificationEx(value, sequenceNumber) }));
                }
            }

            EventFieldList fields = e.NotificationValue as EventFieldList;
            if (fields != null)
            {
                EventHandler<EventsNotificationEventArgs> handler = EventsReceived;
                if (handler != null)
                {
                    handler(this, new EventsNotificationEventArgs(new List<EventNotificationEx> { new EventNotificationEx(fields.EventFields.ToList(), sequenceNumber) }));
                }
            }
        }
    }

    /// <summary>
    /// A data change of a monitored item: the value and the sequence number of its message.
    /// </summary>
    public class MonitoredItemNotificationEx
    {
        public MonitoredItemNotificationEx(DataValue value, uint sequenceNo)
        {
            Value = value;
            SequenceNo = sequenceNo;
        }

        public DataValue Value { get; private set; }

        public uint SequenceNo { get; private set; }
    }

    /// <summary>
    /// An event of an event item: its fields in the order of the filter's select clauses.
    /// </summary>
    public class EventNotificationEx
    {
        public EventNotificationEx(List<Variant> eventFields, uint sequenceNo)
        {
            EventFields = eventFields;
            SequenceNo = sequenceNo;
        }

        public List<Variant> EventFields { get; private set; }

        public uint SequenceNo { get; private set; }
    }

    public class DataChangesNotificationEventArgs : EventArgs
    {
        public DataChangesNotificationEventArgs(IList<MonitoredItemNotificationEx> dataChangeNotifications)
        {
            DataChangeNotifications = dataChangeNotifications;
        }

        public IList<MonitoredItemNotificationEx> DataChangeNotifications { get; private set; }
    }

    public class EventsNotificationEventArgs : EventArgs
    {
        public EventsNotificationEventArgs(IList<EventNotificationEx> eventNotifications)
        {
            EventNotifications = eventNotifications;
        }

        public IList<EventNotificationEx> EventNotifications { get; private set; }
    }
}
