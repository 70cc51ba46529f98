/*
 * Exercises the client toolkit's sessions, subscriptions, monitored items, methods, discovery and
 * complex type decoding against an in-process OPC UA server. ToolkitServer builds the address
 * space once per test class through IClassFixture and owns one ClientApplication. Tests that need
 * a session create their own from that application, most of them connected through Connected, and
 * dispose it at the end. The fixture's nodes are shared, so values set in one test stay for the
 * others. Dispose closes every session still held by the application, then stops the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Calrito.Opc.Ua.Client;
using Calrito.Opc.Ua.Client.Nodes;
using Calrito.Opc.Ua.Client.Types;
using Opc.Ua;
using Opc.Ua.Server;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>
    /// An in-process server with the nodes the toolkit tests read: a Plant object (an event
    /// notifier) holding a writable Temperature, a read-only Limit, a Multiply method, a Position
    /// of a server-defined structure and a Color of a server-defined enumeration.
    /// </summary>
    public class ToolkitServer : IDisposable
    {
        /// <summary>
        /// The discovery test compares ApplicationUri with what both the endpoint and the server
        /// list report.
        /// </summary>
        public const string Url = "opc.tcp://localhost:48410/toolkit";
        public const string ApplicationUri = "urn:localhost:toolkit-test";

        public ToolkitServer()
        {
            Server = new StandardServer();
            Server.Start(new ApplicationConfiguration
            {
                ApplicationName = "Toolkit test server",
                ApplicationUri = ApplicationUri,
                ApplicationType = ApplicationType.Server,
                ServerConfiguration = new ServerConfiguration { BaseAddresses = { Url } }
            });
            // Ns is the test namespace index, used by Id and by all the browse names below.
            Ns = Server.NamespaceUris.Append("urn:toolkit-test");

            // SubscribeToEvents makes Plant an event notifier. The event item test subscribes to
            // Plant, and ReportEvent raises the event from it.
            Plant = new BaseObjectState(null) { NodeId = Id("Plant"), BrowseName = new QualifiedName("Plant", Ns), EventNotifier = EventNotifiers.SubscribeToEvents };
            Plant.AddReference(ReferenceTypeIds.Organizes, true, ObjectIds.ObjectsFolder);
            // Temperature is readable and writable, while Limit is only readable, which is what
            // the write test relies on to get BadNotWritable.
            Temperature = Variable("Temperature", DataTypeIds.Double, 20.5, AccessLevels.CurrentReadOrWrite);
            Variable("Limit", DataTypeIds.Double, 80.0, AccessLevels.CurrentRead);

            MethodState multiply = new MethodState(Plant) { NodeId = Id("Multiply"), BrowseName = new QualifiedName("Multiply", Ns) };
            multiply.InputArguments = new PropertyState<Argument[]>(multiply) { Value = new[] { new Argument("a", DataTypeIds.Double, ValueRanks.Scalar, null), new Argument("b", DataTypeIds.Double, ValueRanks.Scalar, null) } };
            multiply.OutputArguments = new PropertyState<Argument[]>(multiply) { Value = new[] { new Argument("product", DataTypeIds.Double, ValueRanks.Scalar, null) } };
            // Multiply returns a * b. The handler casts its inputs to double, so callers pass
            // doubles, as the tests do.
            multiply.OnCallMethod = (context, method, inputs, outputs) => { outputs[0] = (double)inputs[0] * (double)inputs[1]; return ServiceResult.Good; };
            Plant.AddChild(multiply);

            // A structure Point { X: Int32, Name: String } with its binary encoding.
            DataTypeState point = DataType(3001, "Point", DataTypeIds.Structure, new StructureDefinition
            {
                BaseDataType = DataTypeIds.Structure,
                Fields = { new StructureField { Name = "X", DataType = DataTypeIds.Int32 }, new StructureField { Name = "Name", DataType = DataTypeIds.String } }
            });
            // The Default Binary encoding node and its inverse HasEncoding reference from Point
            // link the encoding id that Position's value carries back to the Point type.
            BaseObjectState encoding = new BaseObjectState(null) { NodeId = new NodeId(3002u, Ns), BrowseName = new QualifiedName("Default Binary"), TypeDefinitionId = ObjectTypeIds.DataTypeEncodingType };
            encoding.AddReference(ReferenceTypeIds.HasEncoding, true, point.NodeId);
            Server.AddNode(encoding);
            // The body is a Point in OPC UA binary form: an Int32 X, then a String written as an
            // Int32 byte length followed by its UTF-8 bytes.
            MemoryStream body = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(body))
            {
                // BinaryWriter writes an Int32 as four little-endian bytes, as OPC UA binary does,
                // and this 7 is X.
                writer.Write(7);
                // This 1 is the byte length of Name and is followed by the single byte of "A".
                // writer.Write(string) isn't used because its 7-bit length prefix differs from OPC
                // UA's Int32 length. The whole body is 4 + 4 + 1 = 9 bytes.
                writer.Write(1);
                writer.Write(Encoding.UTF8.GetBytes("A"));
            }
            // ToArray is called after the writer has closed the stream, which MemoryStream.ToArray
            // still allows.
            Variable("Position", point.NodeId, new ExtensionObject(encoding.NodeId, body.ToArray()), AccessLevels.CurrentRead);

            // An enumeration Color { Red, Green, Blue } defined by its EnumStrings.
            DataTypeState color = DataType(3010, "Color", DataTypeIds.Enumeration, null);
            // EnumStrings names the values in order from zero: 0 is Red, 1 is Green and 2 is Blue.
            color.AddChild(new PropertyState<LocalizedText[]>(color) { NodeId = new NodeId(3011u, Ns), BrowseName = new QualifiedName("EnumStrings"), Value = new LocalizedText[] { "Red", "Green", "Blue" } });
            // Color holds 2, which decodes as Blue.
            Variable("Color", color.NodeId, 2, AccessLevels.CurrentRead);

            // Plant is added last, once all its children are attached.
            Server.AddNode(Plant);
            // One client application serves all the tests, and the sessions they create are
            // tracked in its CurrentSessions.
            Application = new ClientApplication(null);
        }

        public StandardServer Server { get; private set; }
        public ushort Ns { get; private set; }
        public BaseObjectState Plant { get; private set; }
        public BaseDataVariableState Temperature { get; private set; }
        public ClientApplication Application { get; private set; }

        /// <summary>
        /// Builds a string node id in the test namespace, matching the ids given to Plant and its
        /// children.
        /// </summary>
        public NodeId Id(string name)
        {
            return new NodeId(name, Ns);
        }

        /// <summary>A new session with the server, not connected.</summary>
        public ClientSession Session()
        {
            // The session is unsecured and binary encoded, and it is left unconnected so that
            // tests can watch its state changes.
            return Application.CreateSession(Url, MessageSecurityMode.None, SecurityPolicy.None, MessageEncoding.Binary, null, null);
        }

        private BaseDataVariableState Variable(string name, NodeId dataType, object value, byte accessLevel)
        {
            // AccessLevel and UserAccessLevel get the same value, so the user's rights match the
            // node's. ValueRank is scalar for every variable made here.
            BaseDataVariableState variable = new BaseDataVariableState(Plant) { NodeId = Id(name), BrowseName = new QualifiedName(name, Ns), DataType = dataType, ValueRank = ValueRanks.Scalar, Value = value, AccessLevel = accessLevel, UserAccessLevel = accessLevel };
            Plant.AddChild(variable);
            return variable;
        }

        private DataTypeState DataType(uint id, string name, NodeId superType, DataTypeDefinition definition)
        {
            DataTypeState type = new DataTypeState { NodeId = new NodeId(id, Ns), BrowseName = new QualifiedName(name, Ns), SuperTypeId = superType };
            // Only structures get a definition, wrapped as an ExtensionObject under the
            // StructureDefinition type id. Color passes null and is defined by its EnumStrings
            // child instead.
            type.DataTypeDefinition = definition != null ? new ExtensionObject(DataTypeIds.StructureDefinition, definition) : null;
            Server.AddNode(type);
            return type;
        }

        public void Dispose()
        {
            // Sessions that tests left open are closed here before the server stops.
            foreach (ClientSession session in Application.CurrentSessions)
            {
                session.Dispose();
            }

            Server.Stop();
        }
    }

    /// <summary>The client toolkit's sessions, subscriptions, items and methods against the in-process server.</summary>
    public class ToolkitTests : IClassFixture<ToolkitServer>
    {
        private readonly ToolkitServer m_server;

        public ToolkitTests(ToolkitServer server)
        {
            m_server = server;
        }

        /// <summary>
        /// Creates a session and connects it, which brings it to Operational.
        /// </summary>
        private ClientSession Connected()
        {
            ClientSession session = m_server.Session();
            session.Connect(false, true);
            return session;
        }

        [Fact]
        public void SessionConnectsAndDisconnects()
        {
            ClientSession session = m_server.Session();
            List<State> states = new List<State>();
            // The handler records CurrentState on each event, giving the sequence of states the
            // session passed through.
            session.StateChanged += (sender, e) => states.Add(session.CurrentState);

            session.Connect(false, true);
            Assert.Equal(State.Operational, session.CurrentState);
            Assert.NotNull(session.CoreSession);
            session.Disconnect(false);

            // Connect passes through Connecting to Operational, and Disconnect ends at
            // Disconnected and drops CoreSession.
            Assert.Equal(new List<State> { State.Connecting, State.Operational, State.Disconnected }, states);
            Assert.Null(session.CoreSession);
            session.Dispose();
            // Dispose also removes the session from the application's CurrentSessions.
            Assert.DoesNotContain(session, m_server.Application.CurrentSessions);
        }

        [Fact]
        public void SessionToUrlWithoutServerFailsAndStaysDisconnected()
        {
            // Nothing listens on port 48411, so the connect attempt fails.
            ClientSession session = m_server.Application.CreateSession("opc.tcp://localhost:48411/none", MessageSecurityMode.None, SecurityPolicy.None, MessageEncoding.Binary, null, null);

            ServiceResultException error = Assert.Throws<ServiceResultException>(() => session.Connect(false, true));

            // The failure surfaces as BadNotConnected and the session stays Disconnected. A later
            // service call then throws rather than returning a bad value.
            Assert.Equal(StatusCodes.BadNotConnected, error.StatusCode);
            Assert.Equal(State.Disconnected, session.CurrentState);
            Assert.Throws<ServiceResultException>(() => session.Read(new ReadValueId { NodeId = VariableIds.Server_ServerStatus_State }));
        }

        [Fact]
        public void SubscriptionWaitsForItsSessionAndKeepsItsTarget()
        {
            ClientSession session = m_server.Session();
            // The subscription is created while its session is still disconnected.
            ClientSubscription subscription = new ClientSubscription(session, "waiting");

            // Connecting the subscription records Operational as its target, but it can't reach
            // that state until the session is up.
            subscription.Connect(false, true);
            Assert.Equal(State.Disconnected, subscription.CurrentState);
            Assert.Equal(State.Operational, subscription.TargetState);

            // Once the session connects, the subscription follows it to its target and gets a
            // nonzero id assigned by the server.
            session.Connect(false, true);
            Assert.Equal(State.Operational, subscription.CurrentState);
            Assert.NotEqual(0u, subscription.Id);

            // Disconnect(false) takes the subscription down but keeps its target. The next Connect
            // therefore brings the subscription back to Operational, even though the session
            // itself only reaches Connected.
            session.Disconnect(false);
            Assert.Equal(State.Disconnected, subscription.CurrentState);
            session.Connect(false, false);
            Assert.Equal(State.Connected, session.CurrentState);
            Assert.Equal(State.Operational, subscription.CurrentState);

            // Disconnect(true) also sets the subscription's target to Disconnected. Once the
            // subscription is deleted from the session, reconnecting leaves it out and it stays
            // down.
            session.Disconnect(true);
            Assert.Equal(State.Disconnected, subscription.TargetState);
            session.DeleteSubscriptions(new List<ClientSubscription> { subscription });
            session.Connect(true, true);
            Assert.Empty(session.Subscriptions);
            Assert.Equal(State.Disconnected, subscription.CurrentState);
            session.Dispose();
        }

        [Fact]
        public void BrowseReturnsChildrenWithReferenceTypeNames()
        {
            ClientSession session = Connected();

            IList<ReferenceDescriptionEx> children = session.Browse(m_server.Id("Plant"));

            // Forward children carry the resolved name of their reference type, here HasComponent,
            // alongside their node class.
            Assert.Contains(children, c => c.BrowseName.Name == "Temperature" && c.ReferenceTypeName == "HasComponent");
            Assert.Contains(children, c => c.BrowseName.Name == "Multiply" && c.NodeClass == NodeClass.Method);
            // An inverse browse from Plant finds its one parent reference, the Organizes link from
            // the Objects folder.
            ReferenceDescriptionEx parent = session.Browse(m_server.Id("Plant"), new BrowseDescriptionEx { BrowseDirection = BrowseDirection.Inverse }).Single();
            Assert.Equal("Organizes", parent.ReferenceTypeName);
            session.Dispose();
        }

        [Fact]
        public void ReadsValueAndNodeAttributes()
        {
            ClientSession session = Connected();

            // Read returns Limit's value, while ReadNode returns a node object whose type follows
            // the node class.
            DataValueEx value = session.Read(new ReadValueId { NodeId = m_server.Id("Limit") });
            VariableNodeEx variable = Assert.IsType<VariableNodeEx>(session.ReadNode(m_server.Id("Temperature")));
            MethodNodeEx method = Assert.IsType<MethodNodeEx>(session.ReadNode(m_server.Id("Multiply")));
            ObjectNodeEx plant = Assert.IsType<ObjectNodeEx>(session.ReadNode(m_server.Id("Plant")));

            Assert.Equal(80.0, value.Value);
            Assert.Equal("Temperature", variable.BrowseName.Name);
            // DataType holds the type's name as a string, while the numeric id is kept in
            // DataTypeId.
            Assert.Equal("Double", variable.DataType);
            Assert.Equal(AccessLevels.CurrentReadOrWrite, variable.AccessLevel);
            Assert.Equal(new[] { "a", "b" }, method.InputArguments.Select(a => a.Name));
            Assert.True(plant.HasEventNotifier);
            // An object has no Value attribute, so its status for that attribute is
            // BadAttributeIdInvalid.
            Assert.Equal(StatusCodes.BadAttributeIdInvalid, plant.GetStatusCode(Attributes.Value).Code);
            session.Dispose();
        }

        [Fact]
        public void WritesValueAndIsRefusedByReadOnlyNode()
        {
            ClientSession session = Connected();

            // Both writes go in one call, and each gets its own status in the same order.
            IList<StatusCode> results = session.Write(new List<WriteValue>
            {
                new WriteValue { NodeId = m_server.Id("Temperature"), Value = new DataValue(new Variant(21.5)) },
                new WriteValue { NodeId = m_server.Id("Limit"), Value = new DataValue(new Variant(90.0)) }
            });

            Assert.True(StatusCode.IsGood(results[0]));
            // Limit's access level is CurrentRead only, so the server refuses the write and the
            // value stays 80.0.
            Assert.Equal(StatusCodes.BadNotWritable, results[1].Code);
            Assert.Equal(21.5, session.Read(new ReadValueId { NodeId = m_server.Id("Temperature") }).Value);
            Assert.Equal(80.0, session.Read(new ReadValueId { NodeId = m_server.Id("Limit") }).Value);
            session.Dispose();
        }

        [Fact]
        public void CallsMethodWithArguments()
        {
            ClientSession session = Connected();
            ClientMethod method = new ClientMethod(session, m_server.Id("Plant"), m_server.Id("Multiply"), "Multiply");
            List<Argument> inputs;
            List<Argument> outputs;

            // ReadArguments reads the method's input and output argument definitions from the
            // server.
            method.ReadArguments(out inputs, out outputs);
            IList<object> results;
            // 3.0 × 4.0 = 12.0, which comes back as the single output.
            StatusCode status = session.Call(method.ObjectId, method.MethodId, new List<object> { 3.0, 4.0 }, out results);
            Assert.Equal(12.0, Assert.Single(results));
            // A single input for two declared arguments is refused with BadArgumentsMissing.
            StatusCode missing = session.Call(method.ObjectId, method.MethodId, new List<object> { 3.0 }, out results);

            Assert.Equal(new[] { "product" }, outputs.Select(a => a.Name));
            Assert.True(StatusCode.IsGood(status));
            Assert.Equal(StatusCodes.BadArgumentsMissing, missing.Code);
            session.Dispose();
        }

        [Fact]
        public void MonitoredItemReceivesDataChange()
        {
            ClientSession session = Connected();
            // A 50 ms publishing interval and a sampling interval of 0 keep notifications well
            // within the 5 s wait.
            ClientSubscription subscription = new ClientSubscription(session, "data") { PublishingInterval = 50 };
            ClientMonitoredItem item = new ClientMonitoredItem(subscription, m_server.Id("Temperature"), "Temperature", Attributes.Value, null) { SamplingInterval = 0 };
            List<object> values = new List<object>();
            ManualResetEvent received = new ManualResetEvent(false);
            // The handler runs off the test thread, so the list is locked. It waits for 33.0
            // specifically because the current value may arrive first.
            item.DataChangesReceived += (sender, e) =>
            {
                lock (values) values.AddRange(e.DataChangeNotifications.Select(n => n.Value.Value));
                if (values.Contains(33.0)) received.Set();
            };

            // Connect(true, true) also creates the item on the server, which then reaches
            // Reporting with a server handle.
            subscription.Connect(true, true);
            Assert.Equal(State.Reporting, item.CurrentState);
            Assert.NotEqual(0u, item.ServerHandle);
            // Setting Value alone only changes the node's state, and ClearChangeMasks is what
            // reports the change so the monitored item samples it.
            m_server.Temperature.Value = 33.0;
            m_server.Temperature.ClearChangeMasks(m_server.Server.SystemContext, false);

            Assert.True(received.WaitOne(5000));
            Assert.Equal(33.0, item.LastValue.Value);
            session.Dispose();
        }

        [Fact]
        public void EventItemReceivesEvent()
        {
            ClientSession session = Connected();
            ClientSubscription subscription = new ClientSubscription(session, "events") { PublishingInterval = 50 };
            // The constructor without an attribute id creates an event item for Plant, with an
            // EventFilterEx as its filter.
            ClientMonitoredItem item = new ClientMonitoredItem(subscription, m_server.Id("Plant"), "Plant", null);
            List<Variant> fields = null;
            ManualResetEvent received = new ManualResetEvent(false);
            item.EventsReceived += (sender, e) => { fields = e.EventNotifications[0].EventFields; received.Set(); };
            subscription.Connect(true, true);

            // The event is set up with Plant as its source, High severity and the message
            // Overheated, then raised through Plant's notifier.
            BaseEventState report = new BaseEventState(null);
            report.Initialize(m_server.Server.SystemContext, m_server.Plant, EventSeverity.High, new LocalizedText("Overheated"));
            m_server.Plant.ReportEvent(m_server.Server.SystemContext, report);

            Assert.True(received.WaitOne(5000));
            EventFilterEx filter = (EventFilterEx)item.Filter;
            // Event fields come in the order of the filter's select operands, so each position is
            // looked up by property name rather than fixed.
            int messageIndex = filter.SelectOperandList.ToList().FindIndex(o => o.PropertyName.Name == "Message");
            Assert.Equal("Overheated", ((LocalizedText)fields[messageIndex].Value).Text);
            Assert.Equal("Plant", fields[filter.SelectOperandList.ToList().FindIndex(o => o.PropertyName.Name == "SourceName")].Value);
            session.Dispose();
        }

        [Fact]
        public void DiscoversServerAndItsEndpoints()
        {
            // Discovery runs through the application and needs no session.
            IList<EndpointDescriptionEx> endpoints = m_server.Application.GetEndpoints(ToolkitServer.Url);
            IList<ApplicationDescription> servers = m_server.Application.DiscoverServers(ToolkitServer.Url);

            EndpointDescriptionEx endpoint = Assert.Single(endpoints);
            // Only an unsecured endpoint is offered, and it reports the fixture's application URI.
            Assert.Equal("None", endpoint.SecurityPolicy);
            Assert.Equal(ToolkitServer.ApplicationUri, endpoint.ApplicationUri);
            Assert.Equal(ToolkitServer.ApplicationUri, Assert.Single(servers).ApplicationUri);
        }

        [Fact]
        public void DecodesServerStructureAndEnumeration()
        {
            ClientSession session = Connected();

            DataValueEx position = session.Read(new ReadValueId { NodeId = m_server.Id("Position") });
            VariableNodeEx color = (VariableNodeEx)session.ReadNode(m_server.Id("Color"));
            // Asks for a one-dimensional default of length 2 for Color's data type, and the result
            // is an array of two EnumValue.
            object defaultColor = session.GetDefaultValueForDatatype(color.DataTypeId, ValueRanks.OneDimension, 2);

            // ProcessedValue is the decoded form: the 9-byte body becomes a StructuredValue whose
            // fields are read by name, X as 7 and Name as "A".
            StructuredValue point = Assert.IsType<StructuredValue>(position.ProcessedValue);
            Assert.Equal(7, point["X"]);
            Assert.Equal("A", point["Name"]);
            Assert.Equal("Point", point.TypeName.Name);
            // The raw value 2 becomes an EnumValue that prints as Blue and carries all three
            // names.
            EnumValue value = Assert.IsType<EnumValue>(color.Value.ProcessedValue);
            Assert.Equal("Blue", value.ToString());
            Assert.Equal(new[] { "Red", "Green", "Blue" }, value.ValueStrings);
            Assert.Equal(2, Assert.IsType<EnumValue[]>(defaultColor).Length);
            // GetComplexTypeInfo returns enum type info for Color's data type.
            Assert.IsType<EnumTypeInfo>(session.GetComplexTypeInfo(color.DataTypeId));
            session.Dispose();
        }
    }
}
