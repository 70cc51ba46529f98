/*
 * Keeps a subscription's requested settings in fields and mirrors them onto the stack's
 * Subscription while one exists. The constructor registers the subscription with its session, so
 * it appears in the session's Subscriptions and Children. ConnectCore either builds a stack
 * subscription, copies the settings onto it through Apply and creates it on the server, or, when
 * it already exists, only switches publishing on or off. Each setter stores its value and then
 * calls Modify, which resends the whole set of settings, but only while a stack subscription
 * exists. The Revised properties read the server's values back from that subscription.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Opc.Ua;
using Opc.Ua.Client;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// A subscription of a session: Connect creates it on the server, publishing when active
    /// (Operational) and not publishing otherwise (Connected). A setting changed while it exists
    /// is sent to the server at once; the server's revised values are read back.
    /// </summary>
    public class ClientSubscription : BaseStateManagement
    {
        /// <summary>
        /// Guarded by its own lock in Add and Children; Children returns a copy, so code walking it
        /// never sees the list change underneath.
        /// </summary>
        private readonly List<ClientMonitoredItem> m_items = new List<ClientMonitoredItem>();
        private Subscription m_subscription;
        /// <summary>
        /// Requested defaults sent on create: 1000 ms interval, lifetime count 1000, keep-alive
        /// count 10.
        /// </summary>
        private int m_publishingInterval = 1000;
        private uint m_lifeTimeCount = 1000;
        private uint m_maxKeepAliveCount = 10;
        private uint m_maxNotificationsPerPublish;
        private byte m_priority;
        private TimestampsToReturn m_timestampsToReturn = TimestampsToReturn.Both;

        /// <summary>
        /// A subscription of the session, disconnected, with the default settings.
        /// </summary>
        public ClientSubscription(ClientSession session, string displayName)
        {
            Session = session;
            DisplayName = displayName;
            MonitoredItems = new ReadOnlyCollection<ClientMonitoredItem>(m_items);
            session.Add(this);
        }

        public ClientSession Session { get; private set; }

        /// <summary>The server's id of the subscription; 0 while it does not exist.</summary>
        public uint Id
        {
            get { return m_subscription != null ? m_subscription.Id : 0; }
        }

        public string DisplayName { get; set; }

        public ReadOnlyCollection<ClientMonitoredItem> MonitoredItems { get; private set; }

        /// <summary>The requested publishing interval in milliseconds.</summary>
        public int PublishingInterval
        {
            get { return m_publishingInterval; }
            // While disconnected the value only waits in its field; ConnectCore applies it when
            // the subscription is created.
            set { m_publishingInterval = value; Modify(); }
        }

        public uint LifeTimeCount
        {
            get { return m_lifeTimeCount; }
            set { m_lifeTimeCount = value; Modify(); }
        }

        public uint MaxKeepAliveCount
        {
            get { return m_maxKeepAliveCount; }
            set { m_maxKeepAliveCount = value; Modify(); }
        }

        public uint MaxNotificationsPerPublish
        {
            get { return m_maxNotificationsPerPublish; }
            set { m_maxNotificationsPerPublish = value; Modify(); }
        }

        public byte Priority
        {
            get { return m_priority; }
            set { m_priority = value; Modify(); }
        }

        /// <summary>The timestamps the items created from now on return.</summary>
        public TimestampsToReturn TimestampsToReturn
        {
            get { return m_timestampsToReturn; }
            set
            {
                m_timestampsToReturn = value;
                // Unlike the other setters, this one does not call Modify; it only updates the
                // stack subscription's value.
                if (m_subscription != null)
                {
                    m_subscription.TimestampsToReturn = value;
                }
            }
        }

        /// <summary>The publishing interval the server uses; the requested one while disconnected.</summary>
        public double RevisedPublishingInterval
        {
            // For example, if 1000 ms is requested and the server revises it to 2000, this returns
            // 2000 while connected and 1000 again once OnLost clears the subscription.
            get { return m_subscription != null ? m_subscription.CurrentPublishingInterval : m_publishingInterval; }
        }

        public uint RevisedLifeTimeCount
        {
            get { return m_subscription != null ? m_subscription.CurrentLifetimeCount : m_lifeTimeCount; }
        }

        public uint RevisedMaxKeepAliveCount
        {
            get { return m_subscription != null ? m_subscription.CurrentKeepAliveCount : m_maxKeepAliveCount; }
        }

        /// <summary>The stack's subscription while it exists.</summary>
        internal Subscription CoreSubscription
        {
            get { return m_subscription; }
        }

        /// <summary>
        /// Deletes the items on the server and removes them from the subscription.
        /// </summary>
        public void DeleteItems(List<ClientMonitoredItem> items)
        {
            Delete(items, m_items);
        }

        internal void Add(ClientMonitoredItem item)
        {
            lock (m_items)
            {
                m_items.Add(item);
            }
        }

        private void Modify()
        {
            // A local copy, so that OnLost clearing the field between the null check and the calls
            // cannot cause a null dereference.
            Subscription subscription = m_subscription;
            if (subscription != null)
            {
                Apply(subscription);
                subscription.Modify();
            }
        }

        private void Apply(Subscription subscription)
        {
            // DisplayName is copied too, so a renamed subscription takes its new name at the next
            // Modify or create.
            subscription.DisplayName = DisplayName;
            subscription.PublishingInterval = m_publishingInterval;
            subscription.LifetimeCount = m_lifeTimeCount;
            subscription.KeepAliveCount = m_maxKeepAliveCount;
            subscription.MaxNotificationsPerPublish = m_maxNotificationsPerPublish;
            subscription.Priority = m_priority;
            subscription.TimestampsToReturn = m_timestampsToReturn;
        }

        #region State
        protected override bool ParentConnected
        {
            // A subscription can be created only once its session exists on the server.
            get { return Session.Exists; }
        }

        protected override IEnumerable<BaseStateManagement> Children
        {
            get { lock (m_items) return m_items.ToList(); }
        }

        protected override void ConnectCore(bool exists, bool active)
        {
            if (exists)
            {
                // Active turns publishing on (Operational); inactive turns it off (Connected). No
                // other setting is sent here.
                m_subscription.SetPublishingMode(active);
                return;
            }

            Subscription subscription = new Subscription { PublishingEnabled = active };
            Apply(subscription);
            // The subscription is added to the stack session before Create; on failure it is
            // removed again and rethrown, and m_subscription stays null, so Id remains 0.
            Session.CoreSession.AddSubscription(subscription);
            try
            {
                subscription.Create();
            }
            catch
            {
                Session.CoreSession.RemoveSubscription(subscription);
                throw;
            }

            m_subscription = subscription;
        }

        protected override void DisconnectCore()
        {
            Subscription subscription = m_subscription;
            // The field is not cleared here; OnLost does that.
            subscription.Delete(true);
            subscription.Session.RemoveSubscription(subscription);
        }

        protected override void OnLost()
        {
            // Afterwards Id is 0, the Revised properties return the requested values again, and
            // Modify sends nothing.
            m_subscription = null;
        }
        #endregion
    }
}
