/*
 * Drives the values log and events log view models against the in-process ModelServer. Each test
 * creates a monitored or event item on a fresh subscription and makes the server produce a change
 * or an event. It then puts the resulting entry into the project's log queue and checks that the
 * view model lists it, copies its selection onto the project and deletes it. The view models see
 * entries only through the ProjectStructure they are given, so each is attached to the shared
 * project before anything is queued.
 */
using System.Collections.Generic;
using System.Linq;
using Calrito.Opc.Client.EventsLog;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.ValuesLog;
using Opc.Ua;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>
    /// The values and events logs through their view models, fed by items of the project.
    /// The items' notification handlers hand their log entries to WPF's dispatcher, which does not run here:
    /// the tests put the entry that the handler builds into the project's log, as the dispatcher would.
    /// The message log holds a WPF collection view, so Mono does not load it.
    /// </summary>
    public class LogsTests : IClassFixture<ModelServer>
    {
        private readonly ModelServer m_server;
        private readonly ProjectStructure m_project;
        private readonly SubscriptionDisplayItem m_subscription;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own unconnected
        /// session and subscription on the shared project. Each test deletes that session at its
        /// end so the project's session list does not grow.
        /// </summary>
        public LogsTests(ModelServer server)
        {
            m_server = server;
            m_project = server.Project;
            m_subscription = m_project.CreateSubscription(m_server.NewSession(m_project));
        }

        [Fact]
        public void ValueChangeOfALoggingItemIsListedSelectedAndDeleted()
        {
            var log = new ValuesLogViewModel { ProjectStructure = m_project };
            MonitoredItemDisplayItem item = m_project.CreateMonitoredItem(m_subscription, "Pressure", new ExpandedNodeId(m_server.Pressure.NodeId), NodeClass.Variable, true);
            m_subscription.Session.Connect(true, true);
            item.IsCollectingValues = true;

            m_server.Pressure.Value = 8.5;
            // ClearChangeMasks hands the new value to the server's monitored items; assigning
            // Value alone sends no notification.
            m_server.Pressure.ClearChangeMasks(m_server.Server.SystemContext, false);
            ModelTests.WaitUntil(() => Equals(8.5, item.OwnMonitoredItem.LastValue?.Value));
            item.UpdateLastValue(item.OwnMonitoredItem.LastValue);
            // Enqueuing into ValuesLogList does what the dispatcher would, and the view model's
            // collection shows the entry right after, without a wait.
            m_project.ValuesLogList.Enqueue(new ValuesLogDisplayItem { DataValue = item.OwnMonitoredItem.LastValue, Value = item.Value, Parent = item, SubscriptionName = item.Subscription.Name, SessionName = item.Subscription.Session.Name });

            ValuesLogDisplayItem logged = Assert.Single(log.ValuesLogCollection);
            // The expected text is formatted with the current culture, so under a comma culture it
            // reads 8,5.
            Assert.Equal(8.5.ToString(), logged.Value);
            Assert.Equal("Good", logged.Code);
            log.SelectedLoggedValues = new List<ValuesLogDisplayItem> { logged };
            // Copies the log's selection into the project, whose SelectedItems then holds exactly
            // the logged entry itself.
            log.ChangeSelectionInProjectStructure();
            Assert.Same(logged, Assert.Single(m_project.SelectedItems));

            log.DeleteCommand.Execute(null);
            Assert.Empty(log.ValuesLogCollection);
            m_project.DeleteSession(m_subscription.Session);
        }

        [Fact]
        public void EventFromTheServerIsListedWithItsSourceAndMessage()
        {
            var log = new EventsLogViewModel { ProjectStructure = m_project };
            // With a null placeholder no dummy item is replaced; the event item starts out
            // processing and becomes the subscription's only child.
            m_project.CreateProcessingEventItem(m_subscription, "Boiler", new ExpandedNodeId(m_server.Boiler.NodeId), null);
            var eventItem = (EventItemDisplayItem)m_subscription.ChildrenItems.Single();
            ModelTests.WaitUntil(() => !eventItem.IsProcessing);
            m_subscription.Session.Connect(true, true);
            EventsLogDisplayItem logged = null;
            // The item's own handler stops at the dispatcher and would keep later handlers from the event.
            eventItem.DetachEventsBeforeDelete();
            // Only the first notification's fields are used, and the variable keeps whichever
            // entry was built last; the test reports a single event.
            eventItem.OwnMonitoredItem.EventsReceived += (sender, e) => logged = new EventsLogDisplayItem(eventItem, e.EventNotifications[0].EventFields);

            BaseEventState report = new BaseEventState(null);
            // Initialize makes the Boiler the event's source, with high severity and the message
            // checked below; since the Boiler subscribes to events, its ReportEvent reaches the
            // event item.
            report.Initialize(m_server.Server.SystemContext, m_server.Boiler, EventSeverity.High, new LocalizedText("Door open"));
            m_server.Boiler.ReportEvent(m_server.Server.SystemContext, report);
            ModelTests.WaitUntil(() => logged != null);
            m_project.EventsLogList.Enqueue(logged);

            Assert.Same(logged, Assert.Single(log.EventsLogCollection));
            Assert.Equal("Boiler", logged.SourceName);
            Assert.Equal("Door open", logged.Message);
            Assert.True(logged.IsTimeSet);
            log.SelectedLoggedEvents = new List<EventsLogDisplayItem> { logged };
            log.ChangeSelectionInProjectStructure();
            Assert.Same(logged, Assert.Single(m_project.SelectedItems));

            log.DeleteCommand.Execute(null);
            Assert.Empty(log.EventsLogCollection);
            m_project.DeleteSession(m_subscription.Session);
        }
    }
}
