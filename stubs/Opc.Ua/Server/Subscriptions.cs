// Stand-in for the OPC UA stack (Opc.Ua.Server): the server's sessions, subscriptions and monitored items.
// Data items are sampled when their node reports a change and on each publish; event items take the events
// that reach their notifier, filtered by the where clause and reduced to the select clauses.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua.Server
{
    /// <summary>
    /// Sessions, subscriptions and monitored items all share the server's single lock. Sessions
    /// open only on an endpoint whose security and user token type match. The subscription manager
    /// passes node changes and reported events to every subscription. Each Publish drains the
    /// reporting items' queues within a notification budget, and sends a keep-alive once
    /// MaxKeepAliveCount publishes in a row have found nothing.
    /// </summary>
    public class SessionDiagnosticsDataType
    {
        public string SessionName { get; set; }
        public DateTime ClientLastContactTime { get; set; }
    }

    public class SubscriptionDiagnosticsDataType
    {
        public uint NextSequenceNumber { get; set; }
    }

    /// <summary>A client's session on the server, with its browse and history continuation points.</summary>
    public class Session
    {
        internal const int MaxContinuationPoints = 10;
        private readonly Dictionary<string, object> m_continuationPoints = new Dictionary<string, object>();

        internal Session(string sessionName, UserIdentity identity)
        {
            Id = new NodeId(Guid.NewGuid(), 1);
            Identity = identity;
            DiagnosticsLock = new object();
            SessionDiagnostics = new SessionDiagnosticsDataType { SessionName = sessionName, ClientLastContactTime = DateTime.UtcNow };
        }

        public NodeId Id { get; private set; }
        public UserIdentity Identity { get; private set; }
        public SessionDiagnosticsDataType SessionDiagnostics { get; private set; }
        public object DiagnosticsLock { get; private set; }
        internal bool Closed { get; set; }

        internal void Touch()
        {
            if (Closed) throw new ServiceResultException(StatusCodes.BadSessionClosed);
            lock (DiagnosticsLock) SessionDiagnostics.ClientLastContactTime = DateTime.UtcNow;
        }

        internal byte[] SaveContinuationPoint(object state)
        {
            if (m_continuationPoints.Count >= MaxContinuationPoints) return null;
            byte[] point = Guid.NewGuid().ToByteArray();
            m_continuationPoints[Convert.ToBase64String(point)] = state;
            return point;
        }

        internal object TakeContinuationPoint(byte[] point)
        {
            object state;
            string key = point != null ? Convert.ToBase64String(point) : string.Empty;
            if (!m_continuationPoints.TryGetValue(key, out state)) return null;
            m_continuationPoints.Remove(key);
            return state;
        }

        /// <summary>Puts at most max references into the result and keeps the rest behind a continuation point.</summary>
        internal void Page(BrowseResult result, List<ReferenceDescription> references, uint max)
        {
            if (max == 0 || references.Count <= max)
            {
                result.References = new ReferenceDescriptionCollection(references);
                return;
            }
            byte[] point = SaveContinuationPoint(references.Skip((int)max).ToList());
            if (point == null) { result.StatusCode = StatusCodes.BadNoContinuationPoints; return; }
            result.References = new ReferenceDescriptionCollection(references.Take((int)max));
            result.ContinuationPoint = point;
        }

        internal BrowseResult BrowseNext(byte[] continuationPoint, bool release, uint max)
        {
            BrowseResult result = new BrowseResult();
            List<ReferenceDescription> rest = TakeContinuationPoint(continuationPoint) as List<ReferenceDescription>;
            if (rest == null) result.StatusCode = StatusCodes.BadContinuationPointInvalid;
            else if (!release) Page(result, rest, max);
            return result;
        }
    }

    public class SessionManager
    {
        private readonly StandardServer m_server;
        private readonly List<Session> m_sessions = new List<Session>();

        internal SessionManager(StandardServer server) { m_server = server; }

        public IList<Session> GetSessions() { lock (m_server.Lock) return m_sessions.ToList(); }

        /// <summary>Opens a session on an endpoint of the server whose security and user token the endpoint accepts.</summary>
        internal Session Create(string endpointUrl, MessageSecurityMode securityMode, string securityPolicyUri, string sessionName, UserIdentity identity)
        {
            lock (m_server.Lock)
            {
                m_server.CheckRunning();
                string key = StandardServer.Key(endpointUrl);
                List<EndpointDescription> endpoints = m_server.GetEndpoints().Where(e => StandardServer.Key(e.EndpointUrl) == key).ToList();
                EndpointDescription endpoint = endpoints.FirstOrDefault(e => e.SecurityMode == securityMode && (securityPolicyUri == null || e.SecurityPolicyUri == securityPolicyUri));
                if (endpoint == null)
                {
                    uint code = endpoints.Any(e => e.SecurityMode == securityMode) ? StatusCodes.BadSecurityPolicyRejected : StatusCodes.BadSecurityModeRejected;
                    throw ServiceResultException.Create(code, "The server has no endpoint {0} with security mode {1} and policy {2}.", endpointUrl, securityMode, securityPolicyUri);
                }
                identity = identity ?? new UserIdentity();
                if (!endpoint.UserIdentityTokens.Any(t => t.TokenType == identity.TokenType)) throw ServiceResultException.Create(StatusCodes.BadIdentityTokenRejected, "The endpoint does not accept a {0} user token.", identity.TokenType);
                Session session = new Session(sessionName, identity);
                m_sessions.Add(session);
                return session;
            }
        }

        internal void Close(Session session)
        {
            lock (m_server.Lock)
            {
                session.Closed = true;
                m_sessions.Remove(session);
                // Closing a session here always removes its subscriptions, whereas the OPC UA
                // CloseSession service keeps them for transfer to another session when the client
                // passes deleteSubscriptions as false.
                m_server.SubscriptionManager.SessionClosed(session);
            }
        }
    }

    public class SubscriptionManager
    {
        private readonly StandardServer m_server;
        private readonly List<Subscription> m_subscriptions = new List<Subscription>();
        private uint m_lastId;

        internal SubscriptionManager(StandardServer server) { m_server = server; }

        public IList<Subscription> GetSubscriptions() { lock (m_server.Lock) return m_subscriptions.ToList(); }

        internal Subscription Create(Session session, double publishingInterval, uint lifetimeCount, uint maxKeepAliveCount, uint maxNotificationsPerPublish, bool publishingEnabled)
        {
            lock (m_server.Lock)
            {
                Subscription subscription = new Subscription(m_server, session, ++m_lastId);
                subscription.Modify(publishingInterval, lifetimeCount, maxKeepAliveCount, maxNotificationsPerPublish);
                subscription.PublishingEnabled = publishingEnabled;
                m_subscriptions.Add(subscription);
                return subscription;
            }
        }

        internal void Delete(Subscription subscription) { lock (m_server.Lock) m_subscriptions.Remove(subscription); }

        internal void SessionClosed(Session session) { m_subscriptions.RemoveAll(s => s.Session == session); }

        internal void NodeChanged(NodeState node)
        {
            foreach (Subscription subscription in m_subscriptions) subscription.NodeChanged(node);
        }

        internal void EventReported(HashSet<NodeId> notifiers, BaseEventState e)
        {
            foreach (Subscription subscription in m_subscriptions) subscription.EventReported(notifiers, e);
        }
    }

    /// <summary>A subscription: its monitored items and the notification messages it publishes.</summary>
    public class Subscription
    {
        private const double MinPublishingInterval = 50;
        private readonly StandardServer m_server;
        private readonly Dictionary<uint, MonitoredItem> m_items = new Dictionary<uint, MonitoredItem>();
        private uint m_lastItemId;
        private uint m_keepAliveCounter;

        internal Subscription(StandardServer server, Session session, uint id)
        {
            m_server = server;
            Session = session;
            Id = id;
            DiagnosticsLock = new object();
            Diagnostics = new SubscriptionDiagnosticsDataType { NextSequenceNumber = 1 };
        }

        public uint Id { get; private set; }
        public Session Session { get; private set; }
        public double PublishingInterval { get; private set; }
        public uint LifetimeCount { get; private set; }
        public uint MaxKeepAliveCount { get; private set; }
        public uint MaxNotificationsPerPublish { get; private set; }
        public bool PublishingEnabled { get; internal set; }
        public int MonitoredItemCount { get { lock (m_server.Lock) return m_items.Count; } }
        public object DiagnosticsLock { get; private set; }
        public SubscriptionDiagnosticsDataType Diagnostics { get; private set; }

        /// <summary>Sets the parameters, revised as a server does: a floor on the interval, a lifetime of three keep-alives at least.</summary>
        internal void Modify(double publishingInterval, uint lifetimeCount, uint maxKeepAliveCount, uint maxNotificationsPerPublish)
        {
            // The 50 ms floor is fixed in this stub, whereas the stack's server takes its
            // publishing interval limits from its configuration.
            PublishingInterval = Math.Max(publishingInterval, MinPublishingInterval);
            MaxKeepAliveCount = Math.Max(maxKeepAliveCount, 1u);
            // In this stub LifetimeCount is only stored and never counted down, so no subscription
            // expires. In OPC UA, a server deletes a subscription once that many publishing
            // intervals pass without a publish request.
            LifetimeCount = Math.Max(lifetimeCount, 3 * MaxKeepAliveCount);
            MaxNotificationsPerPublish = maxNotificationsPerPublish;
        }

        internal MonitoredItem Find(uint monitoredItemId)
        {
            MonitoredItem item;
            if (!m_items.TryGetValue(monitoredItemId, out item)) throw new ServiceResultException(StatusCodes.BadMonitoredItemIdInvalid);
            return item;
        }

        /// <summary>Creates a monitored item, or throws the status that a create result would carry.</summary>
        internal MonitoredItem CreateItem(ReadValueId itemToMonitor, MonitoringMode mode, uint clientHandle, double samplingInterval, MonitoringFilter filter, uint queueSize, bool discardOldest, TimestampsToReturn timestampsToReturn)
        {
            lock (m_server.Lock)
            {
                NodeState node = m_server.FindNode(itemToMonitor.NodeId);
                if (node == null) throw new ServiceResultException(StatusCodes.BadNodeIdUnknown);
                if (!node.IsValidAttribute(m_server.SystemContext, itemToMonitor.AttributeId)) throw new ServiceResultException(StatusCodes.BadAttributeIdInvalid);
                MonitoredItem item = new MonitoredItem(m_server, this, ++m_lastItemId, node, itemToMonitor, timestampsToReturn);
                item.Modify(mode, clientHandle, samplingInterval, filter, queueSize, discardOldest);
                m_items.Add(item.Id, item);
                if (mode != MonitoringMode.Disabled) item.Sample(true);
                return item;
            }
        }

        internal void DeleteItem(uint monitoredItemId)
        {
            lock (m_server.Lock)
            {
                Find(monitoredItemId);
                m_items.Remove(monitoredItemId);
            }
        }

        internal void NodeChanged(NodeState node)
        {
            foreach (MonitoredItem item in m_items.Values.Where(i => i.Node == node)) item.Sample(true);
        }

        internal void EventReported(HashSet<NodeId> notifiers, BaseEventState e)
        {
            foreach (MonitoredItem item in m_items.Values.Where(i => i.IsEventItem && notifiers.Contains(i.Node.NodeId))) item.QueueEvent(e);
        }

        /// <summary>The next notification message, a keep-alive when one is due, or null; more is set when items still wait.</summary>
        internal NotificationMessage Publish(out bool moreNotifications)
        {
            lock (m_server.Lock)
            {
                moreNotifications = false;
                foreach (MonitoredItem item in m_items.Values) item.Sample(false);
                List<MonitoredItemNotification> changes = new List<MonitoredItemNotification>();
                List<EventFieldList> events = new List<EventFieldList>();
                int budget = MaxNotificationsPerPublish == 0 ? int.MaxValue : (int)MaxNotificationsPerPublish;
                if (PublishingEnabled)
                {
                    foreach (MonitoredItem item in m_items.Values.Where(i => i.MonitoringMode == MonitoringMode.Reporting)) item.Collect(changes, events, ref budget);
                    moreNotifications = m_items.Values.Any(i => i.MonitoringMode == MonitoringMode.Reporting && i.HasNotifications);
                }
                NotificationMessage message = new NotificationMessage();
                lock (DiagnosticsLock) message.SequenceNumber = Diagnostics.NextSequenceNumber;
                if (changes.Count == 0 && events.Count == 0)
                {
                    if (++m_keepAliveCounter < MaxKeepAliveCount) return null;
                    m_keepAliveCounter = 0;
                    return message;
                }
                m_keepAliveCounter = 0;
                lock (DiagnosticsLock) Diagnostics.NextSequenceNumber++;
                if (changes.Count > 0) message.NotificationData.Add(new ExtensionObject(new DataChangeNotification { MonitoredItems = new MonitoredItemNotificationCollection(changes) }));
                if (events.Count > 0) message.NotificationData.Add(new ExtensionObject(new EventNotificationList { Events = new EventFieldListCollection(events) }));
                return message;
            }
        }
    }

    /// <summary>A monitored item: a data item on an attribute, or an event item on a notifier.</summary>
    public class MonitoredItem
    {
        private readonly StandardServer m_server;
        private readonly LinkedList<object> m_queue = new LinkedList<object>();
        private DataValue m_lastValue;
        private DateTime m_nextSample;
        private double m_deadband;

        internal MonitoredItem(StandardServer server, Subscription subscription, uint id, NodeState node, ReadValueId itemToMonitor, TimestampsToReturn timestampsToReturn)
        {
            m_server = server;
            Subscription = subscription;
            Id = id;
            Node = node;
            ItemToMonitor = itemToMonitor;
            TimestampsToReturn = timestampsToReturn;
        }

        public uint Id { get; private set; }
        public Subscription Subscription { get; private set; }
        public NodeState Node { get; private set; }
        public ReadValueId ItemToMonitor { get; private set; }
        public uint ClientHandle { get; private set; }
        public MonitoringMode MonitoringMode { get; internal set; }
        public double SamplingInterval { get; private set; }
        public uint QueueSize { get; private set; }
        public bool DiscardOldest { get; private set; }
        public MonitoringFilter Filter { get; private set; }
        public TimestampsToReturn TimestampsToReturn { get; private set; }
        internal bool IsEventItem { get { return ItemToMonitor.AttributeId == Attributes.EventNotifier; } }
        internal bool HasNotifications { get { return m_queue.Count > 0; } }

        /// <summary>Sets the parameters, checking the filter against the kind of item; a bad filter throws its status.</summary>
        internal void Modify(MonitoringMode mode, uint clientHandle, double samplingInterval, MonitoringFilter filter, uint queueSize, bool discardOldest)
        {
            if (mode < MonitoringMode.Disabled || mode > MonitoringMode.Reporting) throw new ServiceResultException(StatusCodes.BadMonitoringModeInvalid);
            if (IsEventItem)
            {
                if ((((BaseObjectState)Node).EventNotifier & EventNotifiers.SubscribeToEvents) == 0) throw new ServiceResultException(StatusCodes.BadNotSupported);
                EventFilter eventFilter = filter as EventFilter;
                if (filter != null && eventFilter == null) throw new ServiceResultException(StatusCodes.BadFilterNotAllowed);
                if (eventFilter == null || eventFilter.SelectClauses.Count == 0) throw new ServiceResultException(StatusCodes.BadEventFilterInvalid);
            }
            else if (filter != null)
            {
                DataChangeFilter dataFilter = filter as DataChangeFilter;
                if (dataFilter == null || ItemToMonitor.AttributeId != Attributes.Value) throw new ServiceResultException(StatusCodes.BadFilterNotAllowed);
                m_deadband = dataFilter.DeadbandValue;
                if (dataFilter.DeadbandType == (uint)DeadbandType.Percent)
                {
                    BaseVariableState range = Node.FindChild(m_server.SystemContext, new QualifiedName("EURange")) as BaseVariableState;
                    Range euRange = range == null ? null : range.Value as Range ?? (range.Value is ExtensionObject ? ((ExtensionObject)range.Value).Body as Range : null);
                    if (euRange == null) throw new ServiceResultException(StatusCodes.BadMonitoredItemFilterUnsupported);
                    m_deadband = dataFilter.DeadbandValue / 100 * Math.Abs(euRange.High - euRange.Low);
                }
            }
            MonitoringMode = mode;
            ClientHandle = clientHandle;
            BaseVariableState variable = Node as BaseVariableState;
            SamplingInterval = samplingInterval < 0 ? Subscription.PublishingInterval : samplingInterval;
            if (variable != null && variable.MinimumSamplingInterval > SamplingInterval) SamplingInterval = variable.MinimumSamplingInterval;
            QueueSize = IsEventItem ? Math.Max(queueSize, 1000u) : Math.Max(queueSize, 1u);
            DiscardOldest = discardOldest;
            Filter = filter;
            while (m_queue.Count > QueueSize) m_queue.RemoveFirst();
        }

        /// <summary>Reads the attribute and queues it when it changed in the way the filter asks.</summary>
        internal void Sample(bool force)
        {
            if (IsEventItem || MonitoringMode == MonitoringMode.Disabled) return;
            DateTime now = DateTime.UtcNow;
            if (!force && now < m_nextSample) return;
            m_nextSample = now.AddMilliseconds(SamplingInterval);
            DataValue value = m_server.Read(ItemToMonitor, TimestampsToReturn);
            if (m_lastValue != null && !Changed(m_lastValue, value)) return;
            m_lastValue = value;
            Enqueue(new MonitoredItemNotification { ClientHandle = ClientHandle, Value = value });
        }

        private bool Changed(DataValue last, DataValue value)
        {
            DataChangeFilter filter = Filter as DataChangeFilter;
            DataChangeTrigger trigger = filter != null ? filter.Trigger : DataChangeTrigger.StatusValue;
            if (last.StatusCode != value.StatusCode) return true;
            if (trigger == DataChangeTrigger.Status) return false;
            if (trigger == DataChangeTrigger.StatusValueTimestamp && last.SourceTimestamp != value.SourceTimestamp) return true;
            if (filter == null || filter.DeadbandType == (uint)DeadbandType.None) return !Utils.IsEqual(last.Value, value.Value);
            Array oldArray = last.Value as Array, newArray = value.Value as Array;
            if (oldArray == null || newArray == null) return oldArray != null || newArray != null ? true : ExceedsDeadband(last.Value, value.Value);
            if (oldArray.Length != newArray.Length) return true;
            for (int ii = 0; ii < oldArray.Length; ii++) { if (ExceedsDeadband(oldArray.GetValue(ii), newArray.GetValue(ii))) return true; }
            return false;
        }

        private bool ExceedsDeadband(object oldValue, object newValue)
        {
            if (!(oldValue is IConvertible) || !(newValue is IConvertible) || oldValue is string || oldValue is bool) return !Utils.IsEqual(oldValue, newValue);
            return Math.Abs(Convert.ToDouble(newValue) - Convert.ToDouble(oldValue)) > m_deadband;
        }

        internal void QueueEvent(BaseEventState e)
        {
            if (MonitoringMode == MonitoringMode.Disabled) return;
            EventFilter filter = (EventFilter)Filter;
            EventFilterEvaluator evaluator = new EventFilterEvaluator(m_server, e);
            if (!evaluator.Matches(filter.WhereClause)) return;
            EventFieldList fields = new EventFieldList { ClientHandle = ClientHandle };
            foreach (SimpleAttributeOperand clause in filter.SelectClauses) fields.EventFields.Add(new Variant(evaluator.Select(clause)));
            Enqueue(fields);
        }

        private void Enqueue(object notification)
        {
            // Dropping a notification here leaves no trace. In OPC UA, a data item whose queue
            // size is above one sets the Overflow bit on the value it keeps, and an event item
            // queues an overflow event.
            if (m_queue.Count >= QueueSize)
            {
                if (DiscardOldest) m_queue.RemoveFirst(); else m_queue.RemoveLast();
            }
            m_queue.AddLast(notification);
        }

        internal void Collect(List<MonitoredItemNotification> changes, List<EventFieldList> events, ref int budget)
        {
            while (budget > 0 && m_queue.Count > 0)
            {
                object notification = m_queue.First.Value;
                m_queue.RemoveFirst();
                budget--;
                if (notification is EventFieldList) events.Add((EventFieldList)notification);
                else changes.Add((MonitoredItemNotification)notification);
            }
        }
    }

    /// <summary>Evaluates an event filter on one event: the where clause's operators and the select clauses' fields.</summary>
    internal class EventFilterEvaluator
    {
        private readonly StandardServer m_server;
        private readonly BaseEventState m_event;
        private ContentFilter m_filter;

        internal EventFilterEvaluator(StandardServer server, BaseEventState e) { m_server = server; m_event = e; }

        internal object Select(SimpleAttributeOperand operand)
        {
            NodeId typeId = operand.TypeDefinitionId;
            if (!NodeId.IsNull(typeId) && typeId != ObjectTypeIds.BaseEventType && !m_server.IsTypeOf(m_event.TypeDefinitionId, typeId)) return null;
            NodeState node = m_event;
            foreach (QualifiedName name in operand.BrowsePath ?? new QualifiedNameCollection())
            {
                node = node.FindChild(m_server.SystemContext, name);
                if (node == null) return null;
            }
            if (operand.AttributeId == Attributes.NodeId) return node.NodeId;
            DataValue value = new DataValue();
            return ServiceResult.IsGood(node.ReadAttribute(m_server.SystemContext, operand.AttributeId, value)) ? StandardServer.Wire(value.Value) : null;
        }

        internal bool Matches(ContentFilter filter)
        {
            m_filter = filter;
            return filter == null || filter.Elements.Count == 0 || Evaluate(0) as bool? == true;
        }

        private object Operand(ContentFilterElement element, int index)
        {
            if (index >= element.FilterOperands.Count) return null;
            object operand = element.FilterOperands[index] != null ? element.FilterOperands[index].Body : null;
            if (operand is LiteralOperand) return ((LiteralOperand)operand).Value.Value;
            if (operand is SimpleAttributeOperand) return Select((SimpleAttributeOperand)operand);
            if (operand is ElementOperand) return Evaluate((int)((ElementOperand)operand).Index);
            return null;
        }

        private object Evaluate(int index)
        {
            if (index >= m_filter.Elements.Count) return null;
            ContentFilterElement element = m_filter.Elements[index];
            object a = Operand(element, 0);
            switch (element.FilterOperator)
            {
                case FilterOperator.OfType: return a is NodeId && m_server.IsTypeOf(m_event.TypeDefinitionId, (NodeId)a);
                case FilterOperator.IsNull: return a == null;
                case FilterOperator.Not: return a is bool ? !(bool)a : (object)null;
                case FilterOperator.And: return a as bool? == true && Operand(element, 1) as bool? == true;
                case FilterOperator.Or: return a as bool? == true || Operand(element, 1) as bool? == true;
                case FilterOperator.InList: return Enumerable.Range(1, Math.Max(0, element.FilterOperands.Count - 1)).Any(i => Compare(a, Operand(element, i)) == 0);
                case FilterOperator.Between: return Compare(a, Operand(element, 1)) >= 0 && Compare(a, Operand(element, 2)) <= 0;
            }
            int? order = Compare(a, Operand(element, 1));
            switch (element.FilterOperator)
            {
                case FilterOperator.Equals: return order == 0;
                case FilterOperator.GreaterThan: return order > 0;
                case FilterOperator.LessThan: return order < 0;
                case FilterOperator.GreaterThanOrEqual: return order >= 0;
                case FilterOperator.LessThanOrEqual: return order <= 0;
                // Only % and _ act as wildcards here, whereas the OPC UA Like operator also takes
                // bracketed character lists and a backslash escape.
                case FilterOperator.Like: return a != null && System.Text.RegularExpressions.Regex.IsMatch(a.ToString(), "^" + System.Text.RegularExpressions.Regex.Escape(Convert.ToString(Operand(element, 1))).Replace("%", ".*").Replace("_", ".") + "$");
            }
            // Cast, BitwiseAnd, BitwiseOr, RelatedTo and InView, which OPC UA defines as filter
            // operators, have no case in this stub and give null, so an element using one never
            // counts as true.
            return null;
        }

        private static int? Compare(object a, object b)
        {
            if (a == null || b == null) return null;
            if (Utils.IsEqual(a, b)) return 0;
            if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
            {
                try { return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b)); } catch (InvalidCastException) { return null; }
            }
            return a is string && b is string ? string.CompareOrdinal((string)a, (string)b) : (int?)null;
        }
    }
}
