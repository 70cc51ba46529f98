// Stand-in for the OPC UA stack (Opc.Ua.Server): the namespace-0 nodes of the in-process server, with the ids
// and browse names of OPC UA Part 5: the folders, the Server object and the type hierarchies the client reads.
using System;
using System.Linq;

namespace Opc.Ua.Server
{
    internal class Namespace0
    {
        private readonly StandardServer m_server;

        private Namespace0(StandardServer server) { m_server = server; }

        internal static void Build(StandardServer server) { new Namespace0(server).Build(); }

        /// <summary>
        /// Only the nodes below are created, which is a small part of namespace 0. Reading or
        /// browsing any other standard node id finds nothing here, unlike the stack, which loads
        /// the whole standard node set.
        /// </summary>
        private void Build()
        {
            Folder(84, "Root", 0); Folder(85, "Objects", 84); Folder(86, "Types", 84); Folder(87, "Views", 84);
            Folder(88, "ObjectTypes", 86); Folder(89, "VariableTypes", 86); Folder(90, "DataTypes", 86); Folder(91, "ReferenceTypes", 86); Folder(3048, "EventTypes", 86);

            // Reference types: id, name, supertype, inverse name (null for symmetric), abstract.
            RefType(31, "References", 0, null, true, 91); RefType(32, "NonHierarchicalReferences", 31, null, true);
            RefType(33, "HierarchicalReferences", 31, "InverseHierarchicalReferences", true); RefType(34, "HasChild", 33, "ChildOf", true);
            RefType(35, "Organizes", 33, "OrganizedBy", false); RefType(36, "HasEventSource", 33, "EventSourceOf", false);
            RefType(37, "HasModellingRule", 32, "ModellingRuleOf", false); RefType(38, "HasEncoding", 32, "EncodingOf", false);
            RefType(39, "HasDescription", 32, "DescriptionOf", false); RefType(40, "HasTypeDefinition", 32, "TypeDefinitionOf", false);
            RefType(41, "GeneratesEvent", 32, "GeneratedBy", false); RefType(3065, "AlwaysGeneratesEvent", 41, "AlwaysGeneratedBy", false);
            RefType(44, "Aggregates", 34, "AggregatedBy", true); RefType(45, "HasSubtype", 34, "SubtypeOf", false);
            RefType(46, "HasProperty", 44, "PropertyOf", false); RefType(47, "HasComponent", 44, "ComponentOf", false);
            RefType(48, "HasNotifier", 36, "NotifierOf", false); RefType(49, "HasOrderedComponent", 47, "OrderedComponentOf", false);

            // Data types: id, name, supertype, abstract.
            DataType(24, "BaseDataType", 0, true, 90);
            foreach (uint id in new uint[] { 1, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 23, 25 }) DataType(id, ((BuiltInType)id).ToString(), 24, false);
            DataType(26, "Number", 24, true); DataType(27, "Integer", 26, true); DataType(28, "UInteger", 26, true);
            DataType(10, "Float", 26, false); DataType(11, "Double", 26, false);
            foreach (uint id in new uint[] { 2, 4, 6, 8 }) DataType(id, ((BuiltInType)id).ToString(), 27, false);
            foreach (uint id in new uint[] { 3, 5, 7, 9 }) DataType(id, ((BuiltInType)id).ToString(), 28, false);
            DataType(22, "Structure", 24, true); DataType(29, "Enumeration", 24, true); DataType(30, "Image", 15, true);
            DataType(290, "Duration", 11, false); DataType(293, "Date", 13, false); DataType(294, "UtcTime", 13, false); DataType(295, "LocaleId", 12, false);
            DataType(94, "PermissionType", 7, false); DataType(95, "AccessRestrictionType", 5, false);
            DataType(256, "IdType", 29, false); DataType(257, "NodeClass", 29, false); DataType(98, "StructureType", 29, false); DataType(12077, "AxisScaleEnumeration", 29, false);
            EnumStrings(DataType(852, "ServerState", 29, false), 7612, Enum.GetNames(typeof(ServerState)));
            foreach (uint id in new uint[] { 96, 97, 101, 338, 862, 884, 887, 891, 7594 }) DataType(id, BrowseName(id), 22, id == 97);
            DataType(99, "StructureDefinition", 97, false); DataType(100, "EnumDefinition", 97, false); DataType(102, "EnumField", 7594, false);
            Structure(296, "Argument", Field("Name", 12, -1), Field("DataType", 17, -1), Field("ValueRank", 6, -1), Field("ArrayDimensions", 7, 1), Field("Description", 21, -1));
            Structure(884, null, Field("Low", 11, -1), Field("High", 11, -1));
            Object(297, "Default XML", 296, 38, 76); Object(298, "Default Binary", 296, 38, 76);

            // Object, variable and event types.
            ObjectType(58, "BaseObjectType", 0, false, 88);
            ObjectType(61, "FolderType", 58, false); ObjectType(76, "DataTypeEncodingType", 58, false); ObjectType(77, "ModellingRuleType", 58, false);
            ObjectType(2004, "ServerType", 58, false); ObjectType(2013, "ServerCapabilitiesType", 58, false); ObjectType(2020, "ServerDiagnosticsType", 58, false);
            ObjectType(2340, "AggregateFunctionType", 58, false);
            BaseTypeState baseEventType = ObjectType(2041, "BaseEventType", 58, true, 3048);
            EventField(baseEventType, 2042, "EventId", 15); EventField(baseEventType, 2043, "EventType", 17); EventField(baseEventType, 2044, "SourceNode", 17);
            EventField(baseEventType, 2045, "SourceName", 12); EventField(baseEventType, 2046, "Time", 294); EventField(baseEventType, 2047, "ReceiveTime", 294);
            EventField(baseEventType, 2050, "Message", 21); EventField(baseEventType, 2051, "Severity", 5);
            ObjectType(2052, "AuditEventType", 2041, true); ObjectType(2130, "SystemEventType", 2041, true); ObjectType(2131, "DeviceFailureEventType", 2130, true);
            ObjectType(2132, "BaseModelChangeEventType", 2041, true); ObjectType(2133, "GeneralModelChangeEventType", 2132, true);
            ObjectType(2738, "SemanticChangeEventType", 2041, true); ObjectType(11436, "ProgressEventType", 2041, true);
            ObjectType(2782, "ConditionType", 2041, true); ObjectType(2881, "AcknowledgeableConditionType", 2782, false); ObjectType(2915, "AlarmConditionType", 2881, false);
            VariableType(62, "BaseVariableType", 0, true, 89); VariableType(63, "BaseDataVariableType", 62, false); VariableType(68, "PropertyType", 62, false);
            VariableType(2138, "ServerStatusType", 63, false); VariableType(3051, "BuildInfoType", 63, false);
            VariableType(2365, "DataItemType", 63, false); VariableType(2368, "AnalogItemType", 2365, false);

            // The Server object.
            Object(78, "Mandatory", 0, 0, 77); Object(80, "Optional", 0, 0, 77);
            BaseObjectState server = Object(2253, "Server", 85, 35, 2004);
            server.EventNotifier = EventNotifiers.SubscribeToEvents;
            Dynamic(Variable(2254, "ServerArray", 2253, 12, 1, true), () => new[] { m_server.Configuration != null ? m_server.Configuration.ApplicationUri : null });
            Dynamic(Variable(2255, "NamespaceArray", 2253, 12, 1, true), () => m_server.NamespaceUris.ToArray());
            Dynamic(Variable(2256, "ServerStatus", 2253, 862, -1, false, 2138), () => new ExtensionObject(DataTypeIds.ServerStatusDataType, Status()));
            Dynamic(Variable(2257, "StartTime", 2256, 294, -1, false), () => m_server.StartTime);
            Dynamic(Variable(2258, "CurrentTime", 2256, 294, -1, false), () => DateTime.UtcNow);
            Dynamic(Variable(2259, "State", 2256, 852, -1, false), () => (int)m_server.CurrentState);
            Dynamic(Variable(2260, "BuildInfo", 2256, 338, -1, false, 3051), () => new ExtensionObject(DataTypeIds.BuildInfo, Status().BuildInfo));
            Dynamic(Variable(2261, "ProductName", 2260, 12, -1, false), () => Status().BuildInfo.ProductName);
            Dynamic(Variable(2262, "ProductUri", 2260, 12, -1, false), () => Status().BuildInfo.ProductUri);
            Dynamic(Variable(2263, "ManufacturerName", 2260, 12, -1, false), () => Status().BuildInfo.ManufacturerName);
            Dynamic(Variable(2264, "SoftwareVersion", 2260, 12, -1, false), () => Status().BuildInfo.SoftwareVersion);
            Dynamic(Variable(2265, "BuildNumber", 2260, 12, -1, false), () => Status().BuildInfo.BuildNumber);
            Dynamic(Variable(2266, "BuildDate", 2260, 294, -1, false), () => Status().BuildInfo.BuildDate);
            Variable(2992, "SecondsTillShutdown", 2256, 7, -1, false).Value = 0u;
            Variable(2993, "ShutdownReason", 2256, 21, -1, false).Value = LocalizedText.Null;
            Variable(2267, "ServiceLevel", 2253, 3, -1, true).Value = (byte)255;
            Variable(2994, "Auditing", 2253, 1, -1, true).Value = false;
            Object(2268, "ServerCapabilities", 2253, 47, 2013);
            // The profile list is fixed in this stub, while the stack's server fills it from the
            // server profiles in its configuration.
            Variable(2269, "ServerProfileArray", 2268, 12, 1, true).Value = new[] { "http://opcfoundation.org/UA-Profile/Server/StandardUA2017" };
            Variable(2271, "LocaleIdArray", 2268, 295, 1, true).Value = new[] { "en" };
            Variable(2272, "MinSupportedSampleRate", 2268, 290, -1, true).Value = 0d;
            Variable(2735, "MaxBrowseContinuationPoints", 2268, 5, -1, true).Value = (ushort)Session.MaxContinuationPoints;
            Variable(2736, "MaxQueryContinuationPoints", 2268, 5, -1, true).Value = (ushort)0;
            Variable(2737, "MaxHistoryContinuationPoints", 2268, 5, -1, true).Value = (ushort)Session.MaxContinuationPoints;
            Object(2996, "ModellingRules", 2268, 47, 61);
            Object(2997, "AggregateFunctions", 2268, 47, 61);
            foreach (uint id in Aggregates.Supported) Object(id, Aggregates.Name(id), 2997, 35, 2340);
            Object(2274, "ServerDiagnostics", 2253, 47, 2020);
            Variable(2294, "EnabledFlag", 2274, 1, -1, true).Value = false;
        }

        private ServerStatusDataType Status()
        {
            ApplicationConfiguration configuration = m_server.Configuration ?? new ApplicationConfiguration();
            // SoftwareVersion and BuildNumber are fixed here, and ManufacturerName repeats the
            // application name. The stack's server reports the build properties it was set up with
            // instead.
            return new ServerStatusDataType
            {
                StartTime = m_server.StartTime, CurrentTime = DateTime.UtcNow, State = m_server.CurrentState,
                BuildInfo = new BuildInfo { ProductUri = configuration.ProductUri, ProductName = configuration.ApplicationName, ManufacturerName = configuration.ApplicationName, SoftwareVersion = "1.0", BuildNumber = "1", BuildDate = m_server.StartTime }
            };
        }

        private static string BrowseName(uint id)
        {
            return typeof(DataTypes).GetFields().First(f => f.IsLiteral && (uint)f.GetValue(null) == id).Name;
        }

        private T Add<T>(T node, uint id, string name, uint parent, uint referenceType = 35) where T : NodeState
        {
            node.NodeId = new NodeId(id);
            node.BrowseName = new QualifiedName(name);
            node.DisplayName = new LocalizedText(name);
            if (parent != 0) node.AddReference(new NodeId(referenceType), true, new NodeId(parent));
            m_server.AddNode(node);
            return node;
        }

        private void Folder(uint id, string name, uint parent)
        {
            Add(new FolderState(null) { TypeDefinitionId = ObjectTypeIds.FolderType }, id, name, parent);
        }

        private void RefType(uint id, string name, uint superType, string inverseName, bool isAbstract, uint folder = 0)
        {
            Add(new ReferenceTypeState { SuperTypeId = superType != 0 ? new NodeId(superType) : null, InverseName = inverseName != null ? new LocalizedText(inverseName) : null, Symmetric = inverseName == null, IsAbstract = isAbstract }, id, name, folder);
        }

        private DataTypeState DataType(uint id, string name, uint superType, bool isAbstract, uint folder = 0)
        {
            return Add(new DataTypeState { SuperTypeId = superType != 0 ? new NodeId(superType) : null, IsAbstract = isAbstract }, id, name, folder);
        }

        private BaseTypeState ObjectType(uint id, string name, uint superType, bool isAbstract, uint folder = 0)
        {
            return Add(new BaseObjectTypeState { SuperTypeId = superType != 0 ? new NodeId(superType) : null, IsAbstract = isAbstract }, id, name, folder);
        }

        private void VariableType(uint id, string name, uint superType, bool isAbstract, uint folder = 0)
        {
            Add(new BaseVariableTypeState { SuperTypeId = superType != 0 ? new NodeId(superType) : null, IsAbstract = isAbstract }, id, name, folder);
        }

        private static StructureField Field(string name, uint dataType, int valueRank)
        {
            return new StructureField { Name = name, DataType = new NodeId(dataType), ValueRank = valueRank };
        }

        private void Structure(uint id, string name, params StructureField[] fields)
        {
            DataTypeState type = (DataTypeState)m_server.FindNode(new NodeId(id)) ?? DataType(id, name, 22, false);
            StructureDefinition definition = new StructureDefinition { BaseDataType = DataTypeIds.Structure, Fields = new StructureFieldCollection(fields) };
            type.DataTypeDefinition = new ExtensionObject(DataTypeIds.StructureDefinition, definition);
        }

        private void EnumStrings(DataTypeState type, uint id, string[] names)
        {
            PropertyState<LocalizedText[]> strings = new PropertyState<LocalizedText[]>(type) { NodeId = new NodeId(id), BrowseName = new QualifiedName("EnumStrings"), Value = names.Select(n => new LocalizedText(n)).ToArray() };
            type.AddChild(strings);
            type.DataTypeDefinition = new ExtensionObject(DataTypeIds.EnumDefinition, new EnumDefinition { Fields = new EnumFieldCollection(names.Select((n, i) => new EnumField { Name = n, Value = i, DisplayName = new LocalizedText(n) })) });
        }

        private void EventField(BaseTypeState type, uint id, string name, uint dataType)
        {
            PropertyState field = new PropertyState(type) { NodeId = new NodeId(id), BrowseName = new QualifiedName(name), DisplayName = new LocalizedText(name), DataType = new NodeId(dataType), ValueRank = ValueRanks.Scalar, ModellingRuleId = ObjectIds.ModellingRule_Mandatory };
            type.AddChild(field);
        }

        private BaseObjectState Object(uint id, string name, uint parent, uint referenceType, uint typeDefinition)
        {
            return Add(new BaseObjectState(null) { TypeDefinitionId = new NodeId(typeDefinition) }, id, name, parent, referenceType);
        }

        private BaseVariableState Variable(uint id, string name, uint parent, uint dataType, int valueRank, bool isProperty, uint typeDefinition = 0)
        {
            NodeState parentNode = m_server.FindNode(new NodeId(parent));
            BaseVariableState node = isProperty ? (BaseVariableState)new PropertyState(parentNode) : new BaseDataVariableState(parentNode);
            node.NodeId = new NodeId(id);
            node.BrowseName = new QualifiedName(name);
            node.DisplayName = new LocalizedText(name);
            node.DataType = new NodeId(dataType);
            node.ValueRank = valueRank;
            if (typeDefinition != 0) node.TypeDefinitionId = new NodeId(typeDefinition);
            parentNode.AddChild(node);
            return node;
        }

        private static void Dynamic(BaseVariableState variable, Func<object> read)
        {
            variable.OnSimpleReadValue = (ISystemContext context, NodeState node, ref object value) => { value = read(); return ServiceResult.Good; };
        }
    }
}
