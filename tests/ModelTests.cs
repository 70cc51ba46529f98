/*
 * Runs the client model against a real OPC UA server started in the same process. ModelServer
 * builds a small address space and a ProjectStructure resolved from the program's own Unity
 * module, and every test reaches the server only through that project's sessions, subscriptions
 * and items. The fixture, and so its project, is shared by every test of the class, which is why
 * each test deletes the sessions it creates before it ends. Much of the client's work finishes on
 * other threads, so tests poll with WaitUntil instead of asserting at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Client;
using Opc.Ua;
using Opc.Ua.Server;
using Unity;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>
    /// An in-process server for the model tests: a Boiler object (an event notifier) with a Pressure variable and a Vent method.
    /// </summary>
    public class ModelServer : IDisposable
    {
        public const string Url = "opc.tcp://localhost:48420/model";

        public ModelServer()
        {
            Server = new StandardServer();
            // The server starts with only a name, a type and one base address; the Boiler is added
            // to its address space after Start, in a namespace appended at run time.
            Server.Start(new ApplicationConfiguration { ApplicationName = "Model test server", ApplicationType = ApplicationType.Server, ServerConfiguration = new ServerConfiguration { BaseAddresses = { Url } } });
            ushort ns = Server.NamespaceUris.Append("urn:model-test");
            // SubscribeToEvents makes the Boiler a source of events that event items can monitor,
            // and the Organizes reference below places it under the Objects folder.
            Boiler = new BaseObjectState(null) { NodeId = new NodeId("Boiler", ns), BrowseName = new QualifiedName("Boiler", ns), EventNotifier = EventNotifiers.SubscribeToEvents };
            Boiler.AddReference(ReferenceTypeIds.Organizes, true, ObjectIds.ObjectsFolder);
            // Pressure starts at 1.5 and can be read and written.
            Pressure = new BaseDataVariableState(Boiler) { NodeId = new NodeId("Pressure", ns), BrowseName = new QualifiedName("Pressure", ns), DataType = DataTypeIds.Double, ValueRank = ValueRanks.Scalar, Value = 1.5, AccessLevel = AccessLevels.CurrentReadOrWrite, UserAccessLevel = AccessLevels.CurrentReadOrWrite };
            Boiler.AddChild(Pressure);
            Vent = new MethodState(Boiler) { NodeId = new NodeId("Vent", ns), BrowseName = new QualifiedName("Vent", ns) };
            // Vent declares one Double input named seconds, whose value the save test sets and
            // reads back.
            Vent.InputArguments = new PropertyState<Argument[]>(Vent) { Value = new[] { new Argument("seconds", DataTypeIds.Double, ValueRanks.Scalar, "how long") } };
            Boiler.AddChild(Vent);
            Server.AddNode(Boiler);

            // The model as the program's start sets it up: ModelModule registers ProjectStructure and the commands.
            var container = new UnityContainer();
            new ModelModule(container).Initialize();
            Project = container.Resolve<ProjectStructure>();
        }

        public StandardServer Server { get; private set; }
        public BaseObjectState Boiler { get; private set; }
        public BaseDataVariableState Pressure { get; private set; }
        public MethodState Vent { get; private set; }
        public ProjectStructure Project { get; private set; }

        /// <summary>A new session of the project with this server, not connected.</summary>
        public SessionDisplayItem NewSession(ProjectStructure project)
        {
            // The application makes the session with no security and binary encoding, then the
            // project takes it into its sessions; nothing here connects it.
            return project.CreateSession(ApplicationManagement.Application.CreateSession(Url, MessageSecurityMode.None, SecurityPolicy.None, MessageEncoding.Binary, null, null), true);
        }

        public void Dispose()
        {
            // Sessions is copied first because DeleteSession removes each session from that same
            // list, which would break a foreach over it.
            foreach (var session in Project.Sessions.ToList())
            {
                Project.DeleteSession(session);
            }

            // The server stops only after the sessions are deleted, so they close while it still
            // answers.
            Server.Stop();
        }
    }

    /// <summary>The model through ProjectStructure, against the in-process server.</summary>
    public class ModelTests : IClassFixture<ModelServer>
    {
        private readonly ModelServer m_server;
        private readonly ProjectStructure m_project;

        public ModelTests(ModelServer server)
        {
            m_server = server;
            m_project = server.Project;
        }

        /// <summary>Waits up to ten seconds for the condition, then asserts it.</summary>
        internal static void WaitUntil(Func<bool> condition)
        {
            // Polls every 50 milliseconds for at most 200 rounds, 200 × 50 ms = 10 s; a condition
            // already true returns at once.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }

            // The condition is checked once more, so a timeout fails the test here rather than at
            // a later assertion.
            Assert.True(condition());
        }

        [Fact]
        public void CreatedSessionConnects()
        {
            // Cleared first so the assertion below shows that creating and connecting the session
            // marks the project as modified.
            m_project.ProjectIsModified = false;
            SessionDisplayItem session = m_server.NewSession(m_project);
            session.Connect(false, true);

            Assert.Contains(session, m_project.Sessions);
            Assert.True(m_project.ProjectIsModified);
            Assert.True(session.IsSessionConnected);
            Assert.Equal(Converters.StateDemoClient.Operational, session.ActualState);
            Assert.Equal(ModelServer.Url, session.Url);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void MonitoredItemShowsTheServersValueChange()
        {
            SessionDisplayItem session = m_server.NewSession(m_project);
            SubscriptionDisplayItem subscription = m_project.CreateSubscription(session);
            MonitoredItemDisplayItem item = m_project.CreateMonitoredItem(subscription, "Pressure", new ExpandedNodeId(m_server.Pressure.NodeId), NodeClass.Variable, true);
            // Connecting with these arguments brings the already created item to Reporting before
            // Connect returns, as the next assertion shows.
            session.Connect(true, true);
            Assert.Equal(State.Reporting, item.OwnMonitoredItem.CurrentState);
            Assert.Contains(item, subscription.ChildrenItems);
            Assert.Contains(item, m_project.MonitoredItemDisplayItems);

            m_server.Pressure.Value = 2.25;
            // ClearChangeMasks sends the new value to the server's monitored items; without it the
            // client would get no notification.
            m_server.Pressure.ClearChangeMasks(m_server.Server.SystemContext, false);
            WaitUntil(() => Equals(2.25, item.OwnMonitoredItem.LastValue?.Value));
            // The notification handler's value log needs WPF's dispatcher, which does not run here:
            // the item's refresh shows the value it received.
            item.Refresh();
            Assert.Equal(2.25.ToString(), item.Value);

            // A deadband the server refuses (Percent needs an EU range) puts back the type the item had.
            item.SelectedDeadBand = DeadbandType.Percent;
            // The refused deadband is put back asynchronously, so the property is polled instead
            // of read once.
            WaitUntil(() => item.SelectedDeadBand == DeadbandType.None);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void EventItemTakesThePlaceholdersPlace()
        {
            SessionDisplayItem session = m_server.NewSession(m_project);
            SubscriptionDisplayItem subscription = m_project.CreateSubscription(session);
            session.Connect(true, true);
            // The dummy stands in, still processing, for the item that is about to be created in
            // its place.
            MonitoredItemDisplayItem dummy = m_project.AddDummyMonitorItem(subscription, NodeClass.Object);
            Assert.True(dummy.IsProcessing);

            m_project.CreateProcessingEventItem(subscription, "Boiler", new ExpandedNodeId(m_server.Boiler.NodeId), dummy);
            var eventItem = Assert.IsType<EventItemDisplayItem>(Assert.Single(subscription.ChildrenItems));
            WaitUntil(() => !eventItem.IsProcessing);
            // Once processing ends, the dummy has left the project's item list, and the client
            // subscription holds only the event item's own monitored item.
            Assert.DoesNotContain(dummy, m_project.MonitoredItemDisplayItems);
            Assert.Equal(m_server.Boiler.NodeId, eventItem.OwnMonitoredItem.NodeId);
            Assert.Equal("Boiler", eventItem.Name);
            Assert.Single(subscription.Subscription.MonitoredItems);
            // The session was connected before the event item existed; connecting the item itself
            // is what brings it to Reporting.
            eventItem.Connect(false, true);
            Assert.Equal(Converters.StateDemoClient.Reporting, eventItem.ActualState);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void DeletedItemAndSessionLeaveTheProjectAndTheServer()
        {
            SessionDisplayItem session = m_server.NewSession(m_project);
            SubscriptionDisplayItem subscription = m_project.CreateSubscription(session);
            MonitoredItemDisplayItem item = m_project.CreateMonitoredItem(subscription, "Pressure", new ExpandedNodeId(m_server.Pressure.NodeId), NodeClass.Variable, true);
            session.Connect(true, true);
            // Selected first, so the assertions can show that deleting the item also removes it
            // from the selection.
            m_project.Select(this, item);

            // Both DeleteMonitoredItems and RemoveMonitoredItems are called. Together they take
            // the item out of the subscription's children, the client subscription, the project's
            // list and the selection, and leave it disconnected.
            m_project.DeleteMonitoredItems(new List<MonitoredItemDisplayItem> { item });
            m_project.RemoveMonitoredItems(new List<MonitoredItemDisplayItem> { item });
            Assert.Empty(subscription.ChildrenItems);
            Assert.Empty(subscription.Subscription.MonitoredItems);
            Assert.DoesNotContain(item, m_project.MonitoredItemDisplayItems);
            Assert.Empty(m_project.SelectedItems);
            Assert.Equal(State.Disconnected, item.OwnMonitoredItem.CurrentState);

            m_project.DeleteSession(session);
            Assert.DoesNotContain(session, m_project.Sessions);
            // Deleting the session closes it on the client and removes it from the application's
            // current sessions, not just from the project.
            Assert.Equal(State.Closed, session.Session.CurrentState);
            Assert.DoesNotContain(session.Session, ApplicationManagement.Application.CurrentSessions);
        }

        [Fact]
        public void SelectionSetsSessionAndSubscriptionAndTellsTheViews()
        {
            SessionDisplayItem session = m_server.NewSession(m_project);
            SubscriptionDisplayItem subscription = m_project.CreateSubscription(session);
            MonitoredItemDisplayItem item = m_project.CreateMonitoredItem(subscription, "Pressure", new ExpandedNodeId(m_server.Pressure.NodeId), NodeClass.Variable, true);
            object sender = null;
            // The handler records the sender, which must be the object passed to Select.
            EventHandler<EventArgs> handler = (s, e) => sender = s;
            m_project.SelectionChanged += handler;

            m_project.Select(this, new List<BaseDisplayItem> { item });
            // Detached right away, because the project is shared by every test and would keep
            // calling it on later selections.
            m_project.SelectionChanged -= handler;
            Assert.Same(this, sender);
            // Selecting only the item still sets the session and subscription it belongs to, and
            // names the item as the active window's selection.
            Assert.Same(session, m_project.SelectedSession);
            Assert.Same(subscription, m_project.SelectedSubscription);
            Assert.Same(item, Assert.Single(m_project.SelectedMonitoredItems));
            Assert.Equal("Pressure", m_project.SelectedItemActiveWindow);

            m_project.Select(this, new List<BaseDisplayItem>());
            Assert.Null(m_project.SelectedSession);
            Assert.Null(m_project.SelectedSubscription);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void ProjectCommandsConnectStartAndStopTheSelection()
        {
            SessionDisplayItem session = m_server.NewSession(m_project);
            SubscriptionDisplayItem subscription = m_project.CreateSubscription(session);
            // ProjectCommands act on the project's current selection, so both the session and its
            // subscription are selected before any command runs.
            m_project.Select(this, new List<BaseDisplayItem> { session, subscription });
            Assert.True(ProjectCommands.ChangeStateToConnectedCommand.CanExecute(null));

            ProjectCommands.ChangeStateToConnectedCommand.Execute(null);
            // Each command finishes on another thread; the wait includes IsBusy so the next
            // command starts only after this one is done.
            WaitUntil(() => subscription.Subscription.CurrentState == State.Connected && !subscription.IsBusy);
            Assert.Equal(State.Connected, session.Session.CurrentState);
            ProjectCommands.ChangeStateToStartedCommand.Execute(null);
            WaitUntil(() => subscription.Subscription.CurrentState == State.Operational && !subscription.IsBusy);
            Assert.Equal(State.Operational, session.Session.CurrentState);
            // The stop command takes a parameter; with "Deep" it takes both the session and the
            // subscription down to Disconnected.
            ProjectCommands.ChangeStateToStopedCommand.Execute("Deep");
            WaitUntil(() => session.Session.CurrentState == State.Disconnected && !session.IsBusy);
            Assert.Equal(State.Disconnected, subscription.Subscription.CurrentState);

            m_project.Select(this, new List<BaseDisplayItem>());
            // With nothing selected the connect command cannot run.
            Assert.False(ProjectCommands.ChangeStateToConnectedCommand.CanExecute(null));
            m_project.DeleteSession(session);
        }

        [Fact]
        public void SavedProjectOpensAgain()
        {
            SessionDisplayItem session = m_server.NewSession(m_project);
            session.Name = "Boiler house";
            session.Session.BrowseDescription.BrowseDirection = BrowseDirection.Both;
            session.Session.BrowseDescription.MaxReferencesReturned = 7;
            session.Session.BrowseDescription.ReferenceTypeId = ReferenceTypeIds.Organizes;
            SubscriptionDisplayItem subscription = m_project.CreateSubscription(session);
            subscription.PublishingInterval = 250;
            // Waited for before the save so that 250 is the interval written to the file.
            WaitUntil(() => subscription.PublishingInterval == 250);
            MonitoredItemDisplayItem pressure = m_project.CreateMonitoredItem(subscription, "Pressure", new ExpandedNodeId(m_server.Pressure.NodeId), NodeClass.Variable, true);
            m_project.CreateProcessingEventItem(subscription, "Boiler", new ExpandedNodeId(m_server.Boiler.NodeId), null);
            // Waits until both children have finished processing, so the items are complete before
            // they are changed and saved.
            WaitUntil(() => subscription.ChildrenItems.All(i => !i.IsProcessing));
            // An absolute deadband of 0.5 is set on the client's monitored item; it must come back
            // from the file as the same number.
            pressure.OwnMonitoredItem.Filter = new DataChangeFilter { DeadbandType = (uint)DeadbandType.Absolute, DeadbandValue = 0.5 };
            session.Connect(true, true);
            // The method becomes the third child, so index 2 below is Vent: children keep creation
            // order, Pressure, the Boiler event item, then Vent.
            m_project.CreateMethod(subscription, "Vent", m_server.Boiler.NodeId, m_server.Vent.NodeId);
            ((MethodDisplayItem)subscription.ChildrenItems[2]).InputArguments[0].Value = 30.0;
            string file = Path.GetTempFileName();

            // Saved where the decimal separator is a comma, opened where it is a point.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            m_project.SaveProject(file);
            // The file is opened under the invariant culture, where 0.5 and 30.0 are read with a
            // point; a file that stored them with the German comma would not read back equal.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.False(m_project.ProjectIsModified);
            // The original session is deleted before opening, so the project holds only the loaded
            // one.
            m_project.DeleteSession(session);
            // OpenProject returns the sessions it loaded, and this file holds exactly one.
            SessionDisplayItem loaded = Assert.Single(m_project.OpenProject(file));

            Assert.Contains(loaded, m_project.Sessions);
            Assert.Equal("Boiler house", loaded.Name);
            Assert.Equal(ModelServer.Url, loaded.Url);
            Assert.Equal(BrowseDirection.Both, loaded.Session.BrowseDescription.BrowseDirection);
            Assert.Equal(7u, loaded.Session.BrowseDescription.MaxReferencesReturned);
            Assert.Equal(ReferenceTypeIds.Organizes, loaded.Session.BrowseDescription.ReferenceTypeId);
            SubscriptionDisplayItem loadedSubscription = Assert.Single(loaded.Subscriptions);
            Assert.Equal(subscription.Name, loadedSubscription.Name);
            Assert.Equal(250, loadedSubscription.PublishingInterval);
            var item = Assert.IsType<MonitoredItemDisplayItem>(loadedSubscription.ChildrenItems[0]);
            Assert.Equal(m_server.Pressure.NodeId, item.OwnMonitoredItem.NodeId);
            Assert.Equal(0.5, ((DataChangeFilter)item.OwnMonitoredItem.Filter).DeadbandValue);
            Assert.Contains(item, m_project.MonitoredItemDisplayItems);
            var eventItem = Assert.IsType<EventItemDisplayItem>(loadedSubscription.ChildrenItems[1]);
            Assert.Equal("Boiler", eventItem.Name);
            var loadedMethod = Assert.IsType<MethodDisplayItem>(loadedSubscription.ChildrenItems[2]);
            Assert.Equal(m_server.Vent.NodeId.ToString(), loadedMethod.MethodId);
            Assert.Equal("seconds", loadedMethod.InputArguments[0].Name);
            Assert.Equal(30.0, loadedMethod.InputArguments[0].Value);

            // Saved connected, the items reach the state the loader asks for once their subscription exists,
            // and again after a Stop and Start of the session alone.
            WaitUntil(() => item.OwnMonitoredItem.CurrentState == State.Sampling);
            Assert.Equal(State.Connected, loadedSubscription.Subscription.CurrentState);
            // Disconnect and Connect act on the session alone, and each changes the item's state
            // before returning.
            loaded.Disconnect(false);
            Assert.Equal(State.Disconnected, item.OwnMonitoredItem.CurrentState);
            loaded.Connect(false, true);
            Assert.Equal(State.Sampling, item.OwnMonitoredItem.CurrentState);

            // The loaded items are the project's own: started, they report.
            loaded.Connect(true, true);
            Assert.Equal(State.Reporting, item.OwnMonitoredItem.CurrentState);
            Assert.Equal(Converters.StateDemoClient.Reporting, item.ActualState);
            m_project.DeleteSession(loaded);
            File.Delete(file);
            CultureInfo.CurrentCulture = culture;
        }

        [Fact]
        public void MalformedProjectFileIsRefused()
        {
            string file = Path.GetTempFileName();
            // The end tag does not match its open tag, so the XML reader fails before the loader
            // sees any session.
            File.WriteAllText(file, "<Sessions Version=\"2.30.0.24763\"><Session><SessionName>x</Session>");

            Assert.Throws<XmlException>(() => m_project.OpenProject(file));
            File.WriteAllText(file, "<Sessions Version=\"3.0\"></Sessions>");
            // Well-formed XML with another Version and no sessions is still refused; Assert.Throws
            // matches the exact type, so this passes only for a plain Exception, not a subclass.
            Assert.Throws<Exception>(() => m_project.OpenProject(file));
            File.Delete(file);
        }

        [Fact]
        public void LogWritesTheLogFileOnlyForItsMasks()
        {
            ApplicationSettings settings = ApplicationManagement.ApplicationSettings;
            string oldFile = settings.LogFileName;
            TraceMasks oldMask = settings.LogFileTraceMask;
            settings.LogFileName = Path.GetTempFileName();
            // While the mask is Error alone, only Error entries reach the file.
            settings.LogFileTraceMask = TraceMasks.Error;

            // The exception is written along with the entry, which the assertion for cause checks.
            ApplicationManagement.Log(TraceMasks.Error, "ModelTests", "written", new InvalidOperationException("cause"));
            ApplicationManagement.Log(TraceMasks.Information, "ModelTests", "left out");
            // The file is read back at once, so the entry must be in it by the time Log returns.
            string text = File.ReadAllText(settings.LogFileName);
            File.Delete(settings.LogFileName);
            // Settings are restored before the assertions, so a failing assertion still leaves
            // them as they were.
            settings.LogFileName = oldFile;
            settings.LogFileTraceMask = oldMask;

            Assert.Contains("ModelTests: written", text);
            Assert.Contains("cause", text);
            Assert.DoesNotContain("left out", text);
        }
    }
}
