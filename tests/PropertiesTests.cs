/*
 * Tests the properties panel's view model, built the way the program builds it, against an OPC UA
 * server started in the same process. PropertiesServer builds the Tank's address space, the
 * project, the panel and one connected session, and browses the Tank's children once. Tests then
 * select a child node or project items and wait for the panel's asynchronous read before checking
 * its rows, or change a row, run a command and wait for the server's answer and the status bar
 * text. The panel, project and session are shared by every test of the class, so tests clear the
 * status bar text before a command and the display-name test restores the name it wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calrito.Opc.Client.ControlLibrary.Validation;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Interfaces;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.Model.PropertyView;
using Calrito.Opc.Client.Model.PropertyView.ConfigurationItems;
using Calrito.Opc.Client.Properties;
using Calrito.Opc.Client.Properties.ComponentModel;
using Calrito.Opc.Client.Services;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Client;
using Opc.Ua;
using Opc.Ua.Server;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>
    /// An in-process server for the properties panel: a Tank object with a Level variable (negative
    /// levels refused, its display name writable, with role permissions and access restrictions), a Fill
    /// method that doubles its input and a TankReading structure data type; the model,
    /// the properties module and the shell that hands the panel its project.
    /// </summary>
    public class PropertiesServer : IDisposable
    {
        public const string Url = "opc.tcp://localhost:48450/properties";

        public PropertiesServer()
        {
            Server = new StandardServer();
            Server.Start(new ApplicationConfiguration { ApplicationName = "Properties test server", ApplicationType = ApplicationType.Server, ServerConfiguration = new ServerConfiguration { BaseAddresses = { Url } } });
            ushort ns = Server.NamespaceUris.Append("urn:properties-test");
            var tank = new BaseObjectState(null) { NodeId = new NodeId("Tank", ns), BrowseName = new QualifiedName("Tank", ns) };
            tank.AddReference(ReferenceTypeIds.Organizes, true, ObjectIds.ObjectsFolder);
            // WriteMask allows only the DisplayName attribute to be written, which is why the
            // Description write in the tests is refused; the role permissions grant Browse and
            // Read, the user role permissions only Read.
            Level = new BaseDataVariableState(tank) { NodeId = new NodeId("Level", ns), BrowseName = new QualifiedName("Level", ns), DataType = DataTypeIds.Double, ValueRank = ValueRanks.Scalar, Value = 1.5,
                AccessLevel = AccessLevels.CurrentReadOrWrite, UserAccessLevel = AccessLevels.CurrentReadOrWrite, WriteMask = AttributeWriteMask.DisplayName,
                RolePermissions = new RolePermissionTypeCollection { new RolePermissionType { RoleId = new NodeId(Objects.WellKnownRole_Operator), Permissions = (uint)(PermissionType.Browse | PermissionType.Read) } },
                UserRolePermissions = new RolePermissionTypeCollection { new RolePermissionType { RoleId = new NodeId(Objects.WellKnownRole_Operator), Permissions = (uint)PermissionType.Read } },
                AccessRestrictions = AccessRestrictionType.SigningRequired };
            // A negative value is refused with BadOutOfRange and the old value stays; any other
            // value is accepted.
            Level.OnSimpleWriteValue = (ISystemContext context, NodeState node, ref object value) => (double)value < 0 ? new ServiceResult(StatusCodes.BadOutOfRange) : ServiceResult.Good;
            tank.AddChild(Level);
            var fill = new MethodState(tank) { NodeId = new NodeId("Fill", ns), BrowseName = new QualifiedName("Fill", ns) };
            fill.InputArguments = new PropertyState<Argument[]>(fill) { Value = new[] { new Argument("litres", DataTypeIds.Double, ValueRanks.Scalar, null) } };
            fill.OutputArguments = new PropertyState<Argument[]>(fill) { Value = new[] { new Argument("total", DataTypeIds.Double, ValueRanks.Scalar, null) } };
            // Returns twice the input as the single output: 4 gives 8 and 5 gives 10 in the method
            // test.
            fill.OnCallMethod = (context, method, inputs, outputs) => { outputs[0] = 2 * (double)inputs[0]; return ServiceResult.Good; };
            tank.AddChild(fill);
            Server.AddNode(tank);
            // TankReading is a Structure subtype whose definition has one Double field, Litres.
            var reading = new DataTypeState { NodeId = new NodeId("TankReading", ns), BrowseName = new QualifiedName("TankReading", ns), SuperTypeId = DataTypeIds.Structure,
                DataTypeDefinition = new ExtensionObject(DataTypeIds.StructureDefinition, new StructureDefinition { BaseDataType = DataTypeIds.Structure, Fields = { new StructureField { Name = "Litres", DataType = DataTypeIds.Double } } }) };
            // The inverse Organizes reference places the data type under the Tank, so browsing the
            // Tank's children finds it.
            reading.AddReference(ReferenceTypeIds.Organizes, true, tank.NodeId);
            Server.AddNode(reading);

            // As the start joins the panel: the model's module, the panel's view model as PropertiesModule
            // registers it (its view needs WPF), and the shell preparing it (handing it the project and
            // itself, then initializing it).
            var container = new UnityContainer();
            new ModelModule(container).Initialize();
            // Registered with one lifetime per container, so the instance the shell prepares is
            // the one every resolution returns.
            container.RegisterType<IPropertiesViewModel, PropertiesViewModel>(new ContainerControlledLifetimeManager());
            Project = container.Resolve<ProjectStructure>();
            // The cast gives the tests the members of the concrete view model.
            Panel = (PropertiesViewModel)new ShellViewModel(container, Project, null, null).Prepared(typeof(IPropertiesViewModel));
            Session = Project.CreateSession(ApplicationManagement.Application.CreateSession(Url, MessageSecurityMode.None, SecurityPolicy.None, MessageEncoding.Binary, null, null), true);
            // Connected here once; the session stays connected for every test of the class.
            Session.Connect(false, true);

            // The address-space tree's item of the Tank, with its children browsed.
            Tank = new ReferenceDescriptionDisplayItem(null, ServerServices.Instance.Browse(Session.Session, ObjectIds.ObjectsFolder).First(r => r.BrowseName.Name == "Tank"), Session);
            // The Tank item was found by its browse name among the Objects folder's references;
            // loading its children synchronously lets Child find Level, Fill and TankReading as
            // soon as the constructor returns.
            Tank.LoadChildrenSynchronously();
        }

        public StandardServer Server { get; private set; }
        public BaseDataVariableState Level { get; private set; }
        public ProjectStructure Project { get; private set; }
        public PropertiesViewModel Panel { get; private set; }
        public SessionDisplayItem Session { get; private set; }
        public ReferenceDescriptionDisplayItem Tank { get; private set; }

        public ReferenceDescriptionDisplayItem Child(string name)
        {
            // Matches by the end of the browse name, so any text before the name does not matter;
            // the first match is taken.
            return Tank.Children.OfType<ReferenceDescriptionDisplayItem>().First(c => c.BrowseName.EndsWith(name));
        }

        public void Dispose()
        {
            // Copied first because DeleteSession removes each session from Sessions.
            foreach (var session in Project.Sessions.ToList())
            {
                Project.DeleteSession(session);
            }

            Server.Stop();
        }
    }

    /// <summary>The properties panel's view model following the project's selection.</summary>
    public class PropertiesTests : IClassFixture<PropertiesServer>
    {
        private readonly PropertiesServer m_server;
        private readonly PropertiesViewModel m_panel;

        public PropertiesTests(PropertiesServer server)
        {
            m_server = server;
            m_panel = server.Panel;
        }

        /// <summary>Selects a node of the address space and waits until the panel has read it.</summary>
        private void SelectNode(string name)
        {
            // The panel replaces KnownAttributesSource once it has read the newly selected node,
            // so waiting for a different object makes this return only after that read.
            var known = m_panel.KnownAttributesSource;
            m_server.Project.Select(this, m_server.Child(name));
            ModelTests.WaitUntil(() => m_panel.KnownAttributesSource != known);
        }

        private NodeDisplayValue Row(IEnumerable<NodeDisplayValue> rows, string name)
        {
            // First throws when no row has the name, failing the test at that lookup.
            return rows.First(r => r.Name == name);
        }

        [Fact]
        public void SelectedVariableShowsItsAttributesAndValue()
        {
            SelectNode("Level");

            Assert.Equal(ShowProperties.Node, m_panel.ShowPropertiesVisible);
            Assert.Equal(NodeClass.Variable, m_panel.NodeType);
            Assert.IsType<VariableNodeDisplayItem>(m_panel.Source);
            Assert.Equal(m_server.Level.NodeId.ToString(), Row(m_panel.CommonAttributes, "Node Id").Value);
            // The display name is written as its locale and text; the node has no locale, shown as
            // an empty pair of quotes.
            Assert.Equal("\"\":Level", Row(m_panel.CommonAttributes, "Display Name").Value);
            Assert.Equal("Double", Row(m_panel.NodeAttributes, "Data Type").Value);
            // The value row is the first child of the first result row; 1.5 is the value the
            // server node was created with, formatted with the current culture.
            Assert.Equal(1.5.ToString(), m_panel.NodeDisplayValueModel.Root.Children[0].Children[0].Value);
        }

        [Fact]
        public void RolePermissionsAndAccessRestrictionsShowAsReadOrAsTheirBadStatus()
        {
            SelectNode("Level");
            NodeDisplayValue permission = Assert.Single(Row(m_panel.CommonAttributes, "Role Permissions").Children);
            // The role permission shows its RoleId as the operator role's NodeId and its
            // Permissions as a number: Browse (1) plus Read (32) gives 33.
            Assert.Equal("i=15680", Row(permission.Children, "RoleId").Value);
            Assert.Equal("33", Row(permission.Children, "Permissions").Value);
            NodeDisplayValue userPermission = Row(m_panel.CommonAttributes, "User Role Permissions").Children[0];
            // The user role permissions are shown by name instead: the role as Operator with its
            // NodeId, the permissions as the flag name Read.
            Assert.Equal("Operator (ns=0;i=15680)", userPermission.Children[0].Value);
            Assert.Equal("Read", userPermission.Children[1].Value);
            // SigningRequired is shown as its number, 1.
            Assert.Equal("1", Row(m_panel.CommonAttributes, "Access Restrictions").Value);

            // Fill was created without these attributes, so reading them returns
            // BadAttributeIdInvalid, which each row shows as a bad-status label.
            SelectNode("Fill");
            foreach (string name in new[] { "Role Permissions", "User Role Permissions", "Access Restrictions" })
            {
                Assert.IsType<BadStatusCodeLabelValue>(Row(m_panel.CommonAttributes, name).ValueContent);
                Assert.Contains("BadAttributeIdInvalid", Row(m_panel.CommonAttributes, name).Value);
            }
        }

        [Fact]
        public void StructureDataTypeShowsItsDefinitionsFields()
        {
            SelectNode("TankReading");

            Assert.Equal(NodeClass.DataType, m_panel.NodeType);
            // The definition's Fields row is nested under Data Type Definition; its value names
            // the element type and the count, one field here.
            NodeDisplayValue fields = Row(Row(m_panel.NodeAttributes, "Data Type Definition").Children, "Fields");
            Assert.Equal("StructureField Array[1]", fields.Value);
            Assert.Equal("Litres", Row(fields.Children[0].Children, "Name").Value);
            // The field's type, DataTypeIds.Double, is shown as a NodeId in text form.
            Assert.Equal("ns=0;i=11", Row(fields.Children[0].Children, "Field Data Type").Value);
        }

        [Fact]
        public void ReadShowsTheServersCurrentValue()
        {
            SelectNode("Level");
            // Only the server's value changes; the panel keeps showing the earlier read until the
            // Read command runs.
            m_server.Level.Value = 3.25;
            // Cleared so the wait sees this command's message, not one left by an earlier test.
            m_server.Project.StatusBarActionResult = null;

            m_panel.ReadCommand.Execute(null);

            ModelTests.WaitUntil(() => m_panel.NodeDisplayValueModel.Root.Children[0].Children[0].Value == 3.25.ToString() && m_server.Project.StatusBarActionResult == "Read succeeded.");
        }

        [Fact]
        public void NodeThatCannotBeReadShowsTheError()
        {
            // A reference to a node the server does not have, built directly instead of browsed,
            // with the Tank as its parent item.
            var missing = new ReferenceDescriptionEx(new ReferenceDescription { NodeId = new ExpandedNodeId(new NodeId("Missing", 2)), BrowseName = new QualifiedName("Missing"), NodeClass = NodeClass.Variable });
            m_server.Project.Select(this, new ReferenceDescriptionDisplayItem(m_server.Tank, missing, m_server.Session));

            // Reading this node fails, which switches the panel to its error mode with the
            // server's status code in the message.
            ModelTests.WaitUntil(() => m_panel.ShowPropertiesVisible == ShowProperties.Error);
            Assert.Contains("BadNodeIdUnknown", m_panel.ErrorMessage);
        }

        [Fact]
        public void WrittenValueReachesTheServerAndARefusedOneShowsItsReason()
        {
            SelectNode("Level");
            // The browse view names the mode its own way when it is activated.
            m_panel.ShowPropertiesVisible = ShowProperties.BrowseItemSelected;
            // result is the row whose Result and tooltip report the write's outcome; value is the
            // editable value beneath it.
            NodeDisplayValue result = m_panel.NodeDisplayValueModel.Root.Children[0];
            NodeDisplayValue value = result.Children[0];
            m_server.Project.StatusBarActionResult = null;

            // The text is formatted with the current culture, so the panel must parse it the same
            // way to write 2.5.
            value.Value = 2.5.ToString();
            Assert.True(m_panel.WriteCommand.CanExecute(null));
            m_panel.WriteCommand.Execute(null);
            // The write completes on another thread, so both the server's value and the status
            // text are awaited.
            ModelTests.WaitUntil(() => Equals(2.5, m_server.Level.Value) && m_server.Project.StatusBarActionResult == "Write succeeded.");
            Assert.Equal(Status.Good, result.Result);

            // Text that is no number is kept from the write; a number the server refuses comes back with its reason.
            value.Value = "much";
            Assert.False(m_panel.WriteCommand.CanExecute(null));
            value.Value = "-1";
            // -1 parses, so the write is sent, and the server's write handler refuses it.
            m_panel.WriteCommand.Execute(null);
            ModelTests.WaitUntil(() => result.Result == Status.Bad && m_server.Project.StatusBarActionResult == "Write failed. Reason: BadOutOfRange");
            Assert.Equal("BadOutOfRange", result.ResultToolTip);
            // The refused write leaves the server at the 2.5 written before.
            Assert.Equal(2.5, m_server.Level.Value);
        }

        [Fact]
        public void EditedAttributeIsWrittenAndARefusedOneReported()
        {
            SelectNode("Level");
            var notices = new List<Tuple<string, ValidationResultType, string>>();
            // Each write reports the attribute's name, a validation result and a message; the list
            // keeps them in order.
            m_panel.ReadWritePropertyNotificationCallback = (name, result, message) => notices.Add(Tuple.Create(name, result, message));

            NodeDisplayValue displayName = Row(m_panel.CommonAttributes, "Display Name");
            displayName.Value = "en:Tank level";
            // Writing the Display Name row's Text child sends both the locale and the text taken
            // from the row's value.
            m_panel.ExecuteWritePropertyCommand(displayName.Children.First(c => c.Name == "Text"));
            // Checked on the server node directly, so the write has completed before the command
            // returns.
            Assert.Equal(new LocalizedText("en", "Tank level"), m_server.Level.DisplayName);

            // A locale given to an empty description keeps its text empty, not the row's "" placeholder.
            NodeDisplayValue description = Row(m_panel.CommonAttributes, "Description");
            Row(description.Children, "Locale").Value = "en";
            Assert.Equal(new LocalizedText("en", ""), m_panel.KnownAttributesSource.Description);
            description.Value = "en:how full";
            // Description is not in Level's WriteMask, so the server refuses it with
            // BadNotWritable, reported as an error that names the attribute.
            m_panel.ExecuteWritePropertyCommand(description);
            // The successful Display Name write reports no result type and an empty message.
            Assert.Equal(new[] { Tuple.Create("Display Name", ValidationResultType.None, ""), Tuple.Create("Description", ValidationResultType.Error, "Description: BadNotWritable") }, notices);
            // Restored so that later selections of Level show its original display name.
            m_server.Level.DisplayName = new LocalizedText("Level");
        }

        [Fact]
        public void MethodCalledWithItsInputShowsItsOutput()
        {
            SelectNode("Fill");
            Assert.Equal(NodeClass.Method, m_panel.NodeType);

            // The method has one input argument row; its text 4 reaches the server as a Double
            // that the method can double.
            m_panel.InputArgumentsModel.Root.Children.Single().Value = "4";
            m_server.Project.StatusBarActionResult = null;
            m_panel.CallCommand.Execute(null);

            // The completion sets the result code, then the outputs, then the status bar text.
            ModelTests.WaitUntil(() => m_server.Project.StatusBarActionResult == "Call succeeded.");
            Assert.Equal("Good", m_panel.ResultCode.DisplayName);
            Assert.Equal("8", m_panel.OutputArgumentsModel.Root.Children.Single().Value);

            // The same method as an item of the project: its call sends the input argument as it is.
            SubscriptionDisplayItem subscription = m_server.Project.CreateSubscription(m_server.Session);
            // CreateMethod takes NodeIds, so each browsed ExpandedNodeId is rebuilt from its
            // identifier and namespace index.
            ExpandedNodeId tank = m_server.Tank.ReferenceDescription.NodeId, fill = m_server.Child("Fill").ReferenceDescription.NodeId;
            m_server.Project.CreateMethod(subscription, "Fill", new NodeId(tank.Identifier, tank.NamespaceIndex), new NodeId(fill.Identifier, fill.NamespaceIndex));
            // Selecting the project's method item puts its arguments into the panel's input and
            // output models.
            m_server.Project.Select(this, subscription.ChildrenItems.Single());
            m_panel.InputArgumentsModel.Root.Children.Single().Value = "5";
            m_server.Project.StatusBarActionResult = null;
            m_panel.CallCommand.Execute(null);
            ModelTests.WaitUntil(() => m_server.Project.StatusBarActionResult == "Call succeeded.");
            Assert.Equal("10", m_panel.OutputArgumentsModel.Root.Children.Single().Value);
            // Deleted so the shared project does not keep this subscription and its method item.
            m_server.Project.DeleteSubscription(subscription);
        }

        private List<MonitoredItemDisplayItem> SelectTwoItems()
        {
            SubscriptionDisplayItem subscription = m_server.Project.CreateSubscription(m_server.Session);
            // Both items watch the same Level node; only their names differ.
            var items = Enumerable.Range(0, 2).Select(i => m_server.Project.CreateMonitoredItem(subscription, "Level " + i, new ExpandedNodeId(m_server.Level.NodeId), NodeClass.Variable, true)).ToList();
            subscription.Connect(true, true);
            m_server.Project.Select(this, items.Cast<BaseDisplayItem>().ToList());
            return items;
        }

        [Fact]
        public void SeveralSelectedItemsShowTheirCommonSettings()
        {
            List<MonitoredItemDisplayItem> items = SelectTwoItems();
            items[1].QueueSize = 5;
            // Selected again after the change, so the panel reads the queue sizes afresh.
            m_server.Project.Select(this, items.Cast<BaseDisplayItem>().ToList());

            Assert.Equal(ShowProperties.MonitoredItemList, m_panel.ShowPropertiesVisible);
            Assert.Equal(items[0].SamplingInterval, m_panel.MultipleSamplingInterval);
            // Only settings that both items share are shown: the sampling intervals agree, but the
            // queue sizes no longer do, so that one is null.
            Assert.Null(m_panel.MultipleQueueSize);
            // One row for each selected item.
            Assert.Equal(2, m_panel.NodeDisplayValueModel.Root.Children.Count);
        }

        [Fact]
        public void SamplingIntervalSetOnTheListAppliesToEachItem()
        {
            List<MonitoredItemDisplayItem> items = SelectTwoItems();

            // Setting the interval on the list writes it to each item. Both the client monitored
            // item and the display item must reach 750, which happens asynchronously.
            m_panel.MultipleSamplingInterval = 750;

            ModelTests.WaitUntil(() => items.All(i => i.OwnMonitoredItem.SamplingInterval == 750 && i.SamplingInterval == 750));
        }
    }
}
