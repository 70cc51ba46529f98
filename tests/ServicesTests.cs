/*
 * Runs the client's service helpers against a live in-process OPC UA server and checks their
 * observable results. ServicesServer starts a server, adds a Tank object with a Level variable and
 * a Check method, and opens one connected session. xUnit builds that fixture once through
 * IClassFixture, hands the same instance to every ServicesTests test, and disposes it afterwards.
 * The background worker, busy spinner and mask tests need no server, while the method call and
 * browse tests go through the fixture's shared session. Dispose ends the session before stopping
 * the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Calrito.Opc.Client.Interfaces.Services;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Services;
using Calrito.Opc.Ua.Client;
using Opc.Ua;
using Opc.Ua.Server;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>
    /// An in-process server for the services tests: a Tank object with a Level variable and a Check
    /// method that answers a status code and its messages, as the method service reads them.
    /// </summary>
    public class ServicesServer : IDisposable
    {
        /// <summary>
        /// The port and path are fixed, and each fixture in these tests listens on a port of its
        /// own.
        /// </summary>
        public const string Url = "opc.tcp://localhost:48430/services";

        public ServicesServer()
        {
            Server = new StandardServer();
            // Start runs first, because the namespace index and the nodes below are taken from,
            // and added to, the running server.
            Server.Start(new ApplicationConfiguration { ApplicationName = "Services test server", ApplicationType = ApplicationType.Server, ServerConfiguration = new ServerConfiguration { BaseAddresses = { Url } } });
            // Ns is the index Append returns for the test namespace, and every node id and browse
            // name below is built in it.
            Ns = Server.NamespaceUris.Append("urn:services-test");
            Tank = new BaseObjectState(null) { NodeId = new NodeId("Tank", Ns), BrowseName = new QualifiedName("Tank", Ns) };
            // The inverse Organizes reference from the Objects folder makes Tank reachable by
            // browsing down from the standard Objects root.
            Tank.AddReference(ReferenceTypeIds.Organizes, true, ObjectIds.ObjectsFolder);
            Tank.AddChild(new BaseDataVariableState(Tank) { NodeId = new NodeId("Level", Ns), BrowseName = new QualifiedName("Level", Ns), DataType = DataTypeIds.Double, Value = 0.5 });
            Check = new MethodState(Tank) { NodeId = new NodeId("Check", Ns), BrowseName = new QualifiedName("Check", Ns) };
            Check.InputArguments = new PropertyState<Argument[]>(Check) { Value = new[] { new Argument("code", DataTypeIds.Int32, ValueRanks.Scalar, null) } };
            Check.OutputArguments = new PropertyState<Argument[]>(Check) { Value = new[] { new Argument("status", DataTypeIds.Int32, ValueRanks.Scalar, null), new Argument("messages", DataTypeIds.LocalizedText, ValueRanks.OneDimension, null) } };
            // The handler echoes the input code as the status output and returns the same two
            // messages every time. The method service test turns these into info, warnings or an
            // error depending on the code.
            Check.OnCallMethod = (context, method, inputs, outputs) =>
            {
                outputs[0] = inputs[0];
                outputs[1] = new LocalizedText[] { "Warning: level low", "Tank checked" };
                // The call itself is Good even when the echoed status is nonzero, so failure is
                // carried only in the first output argument.
                return ServiceResult.Good;
            };
            Tank.AddChild(Check);
            // Tank and its children are added as one tree, so Level and Check exist on the server
            // only from this point on.
            Server.AddNode(Tank);
            // The session is unsecured and binary encoded, and it is connected once here for all
            // the tests that share the fixture.
            Session = ApplicationManagement.Application.CreateSession(Url, MessageSecurityMode.None, SecurityPolicy.None, MessageEncoding.Binary, null, null);
            Session.Connect(false, true);
        }

        public StandardServer Server { get; private set; }
        public ushort Ns { get; private set; }
        public BaseObjectState Tank { get; private set; }
        public MethodState Check { get; private set; }
        public ClientSession Session { get; private set; }

        /// <summary>
        /// The session is closed before Server.Stop, while the server can still answer the close.
        /// </summary>
        public void Dispose()
        {
            Session.Dispose();
            Server.Stop();
        }
    }

    /// <summary>The services, the server calls against the in-process server.</summary>
    public class ServicesTests : IClassFixture<ServicesServer>
    {
        private readonly ServicesServer m_server;

        public ServicesTests(ServicesServer server)
        {
            m_server = server;
        }

        [Fact]
        public void BackgroundWorkerRunsWorkThenCompletes()
        {
            // Each test takes its own worker from NewInstance and sets its own handlers on it.
            IBackgroundWorkerService worker = BackgroundWorkerService.Instance.NewInstance();
            ManualResetEvent completed = new ManualResetEvent(false);
            object result = null;
            worker.Initialize(true, false);
            // DoWork writes its result into the event args: argument 21 gives 21 * 2 = 42, which
            // WorkerCompleted then receives as e.Result.
            worker.DoWork = e => e.Result = (int)e.Argument * 2;
            worker.WorkerCompleted = e => { result = e.Result; completed.Set(); };

            worker.DoWorkAsync(21);

            // The 5000 ms timeout bounds the wait, so a false here means WorkerCompleted never
            // ran.
            Assert.True(completed.WaitOne(5000));
            Assert.Equal(42, result);
        }

        [Fact]
        public void CancelledWorkerDoesNotCompleteAndMustBeInitializedAgain()
        {
            IBackgroundWorkerService worker = BackgroundWorkerService.Instance.NewInstance();
            ManualResetEvent started = new ManualResetEvent(false), release = new ManualResetEvent(false), finished = new ManualResetEvent(false);
            bool completed = false;
            worker.Initialize(true, false);
            // started tells the test that the work is running, release holds it inside DoWork so
            // that Cancel arrives mid-work, and finished shows the body ran to its end.
            worker.DoWork = e => { started.Set(); release.WaitOne(5000); finished.Set(); };
            worker.WorkerCompleted = e => completed = true;
            worker.DoWorkAsync(null);
            Assert.True(started.WaitOne(5000));

            // Cancel comes while DoWork is still blocked on release, and only then does release
            // let it finish.
            worker.Cancel();
            release.Set();

            Assert.True(finished.WaitOne(5000));
            // The sleep leaves time for a late WorkerCompleted call, so the false below means the
            // call was suppressed rather than not yet made.
            Thread.Sleep(200);
            Assert.False(completed);
            // A cancelled worker refuses another DoWorkAsync with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => worker.DoWorkAsync(null));
        }

        [Fact]
        public void BusySpinnerShowsTheTextOfEachMessage()
        {
            BusySpinnerControlService spinner = new BusySpinnerControlService();
            List<string> changed = new List<string>();
            // Every PropertyChanged name is recorded, so the last assert can check that each
            // message raises exactly one notification.
            spinner.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            // Holds the exact text SetBusyMessage must produce for each message type.
            var texts = new Dictionary<BusyIndicatorMessageType, string>
            {
                { BusyIndicatorMessageType.LoadBrowseResultMessage, "Browsing..." },
                { BusyIndicatorMessageType.CreateMonitoredItemsMessage, "Creating Monitored Items..." },
                { BusyIndicatorMessageType.MonitorChildrenMessage, "Adding Monitored Items..." },
                { BusyIndicatorMessageType.SeachNodeIdMessage, "Search Node by NodeId..." },
                { BusyIndicatorMessageType.UpdateUIMessage, "Processing. Please wait..." },
            };

            foreach (var pair in texts)
            {
                spinner.SetBusyMessage(pair.Key);
                Assert.Equal(pair.Value, spinner.BusyText);
            }

            // Five messages give five notifications, all named BusyText, and none for any other
            // property.
            Assert.Equal(Enumerable.Repeat("BusyText", texts.Count), changed);
        }

        [Fact]
        public void MethodCallOutputsBecomeInfoWarningsOrError()
        {
            IList<object> outputs;
            // With input 0 the server echoes 0 as the status, and HandleOutputArguments treats
            // that as success.
            StatusCode status = MethodService.Instance.CallMethod(m_server.Session, m_server.Tank.NodeId, m_server.Check.NodeId, new List<object> { 0 }, out outputs);
            OutArgumentsContext passed = MethodService.Instance.HandleOutputArguments(status, outputs);
            // With input 3 the echoed status is 3, which is handled as a failure.
            status = MethodService.Instance.CallMethod(m_server.Session, m_server.Tank.NodeId, m_server.Check.NodeId, new List<object> { 3 }, out outputs);
            OutArgumentsContext failed = MethodService.Instance.HandleOutputArguments(status, outputs);
            // With no input argument the server rejects the call itself with BadArgumentsMissing,
            // before the handler runs.
            status = MethodService.Instance.CallMethod(m_server.Session, m_server.Tank.NodeId, m_server.Check.NodeId, new List<object>(), out outputs);
            OutArgumentsContext refused = MethodService.Instance.HandleOutputArguments(status, outputs);

            Assert.False(passed.HasError);
            // On success every message goes to Info, each followed by Environment.NewLine. A
            // message starting with "Warning:" also yields a warning holding the text after the
            // colon, here " level low" with its leading space.
            Assert.Equal("Warning: level low" + Environment.NewLine + "Tank checked" + Environment.NewLine, passed.Info);
            Assert.Equal(new[] { " level low" }, passed.Warnings);
            Assert.Equal(3, failed.StatusCode);
            // On failure the same joined text becomes Error, and no info or warnings are kept.
            Assert.Equal(passed.Info, failed.Error);
            Assert.False(failed.HasInfo || failed.HasWarnings);
            // When the call itself fails, Error holds the status code's symbolic name.
            Assert.Equal("BadArgumentsMissing", refused.Error);
        }

        [Fact]
        public void BrowseListsChildrenByNameAndIsEmptyForAnUnknownNode()
        {
            // Lists Tank's children through the ServerServices wrapper over the fixture's session.
            IList<ReferenceDescriptionEx> children = ServerServices.Instance.Browse(m_server.Session, m_server.Tank.NodeId);

            // Check was added after Level yet comes first, because the result is ordered by browse
            // name.
            Assert.Equal(new[] { "Check", "Level" }, children.Select(r => r.BrowseName.Name));
            // An id that names no node gives an empty list rather than an exception.
            Assert.Empty(ServerServices.Instance.Browse(m_server.Session, new NodeId("Missing", m_server.Ns)));
        }

        [Fact]
        public void AccessLevelMasksAreAddedRemovedAndTested()
        {
            // Built up from zero: CurrentRead (0x01) and then StatusWrite (0x20) give 0x21.
            uint mask = AccessLevelServices.AddMask(AccessLevels.StatusWrite, AccessLevelServices.AddMask(AccessLevels.CurrentRead, 0));

            // GetAccessLevels splits 0x21 back into its single bits, 0x01 and 0x20.
            Assert.Equal(new uint[] { AccessLevels.CurrentRead, AccessLevels.StatusWrite }, AccessLevelServices.GetAccessLevels(mask));
            Assert.False(AccessLevelServices.HasMask(AccessLevels.CurrentWrite, mask));
            // Removing CurrentRead from 0x21 leaves 0x20, while removing a bit that isn't set
            // returns the mask unchanged.
            Assert.Equal(AccessLevels.StatusWrite, AccessLevelServices.RemoveMask(AccessLevels.CurrentRead, mask));
            Assert.Equal(mask, AccessLevelServices.RemoveMask(AccessLevels.CurrentWrite, mask));
        }

        [Fact]
        public void EventNotifierMasksAreAddedRemovedAndTested()
        {
            // SubscribeToEvents (0x01) and HistoryRead (0x04) give 0x05, and the checks that
            // follow mirror the access level test.
            uint mask = EventNotifiersServices.AddMask(EventNotifiers.HistoryRead, EventNotifiersServices.AddMask(EventNotifiers.SubscribeToEvents, 0));

            Assert.Equal(new uint[] { EventNotifiers.SubscribeToEvents, EventNotifiers.HistoryRead }, EventNotifiersServices.GetEventNotifiers(mask));
            Assert.False(EventNotifiersServices.HasMask(EventNotifiers.HistoryWrite, mask));
            Assert.Equal(EventNotifiers.HistoryRead, EventNotifiersServices.RemoveMask(EventNotifiers.SubscribeToEvents, mask));
            Assert.Equal(mask, EventNotifiersServices.RemoveMask(EventNotifiers.HistoryWrite, mask));
        }

        [Fact]
        public void WriteMasksAreAddedRemovedAndTested()
        {
            // AddMask takes attribute ids, not mask bits: Attributes.Value maps to the
            // ValueForVariableType bit and Attributes.DisplayName to the DisplayName bit.
            uint mask = WriteMaskServices.AddMask(Attributes.Value, WriteMaskServices.AddMask(Attributes.DisplayName, 0));

            Assert.Equal((uint)(AttributeWriteMask.DisplayName | AttributeWriteMask.ValueForVariableType), mask);
            // IsWriteable also takes an attribute id and tests the bit that id maps to.
            Assert.True(WriteMaskServices.IsWriteable(Attributes.Value, mask));
            Assert.False(WriteMaskServices.IsWriteable(Attributes.Description, mask));
            Assert.Equal(new[] { (uint)AttributeWriteMask.DisplayName, (uint)AttributeWriteMask.ValueForVariableType }, WriteMaskServices.GetMaskValues(mask));
            // RemoveMask clears the bit mapped from the attribute id. Description's bit was never
            // set, so removing it changes nothing.
            Assert.Equal((uint)AttributeWriteMask.DisplayName, WriteMaskServices.RemoveMask(Attributes.Value, mask));
            Assert.Equal(mask, WriteMaskServices.RemoveMask(Attributes.Description, mask));
        }
    }
}
