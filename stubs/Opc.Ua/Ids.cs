// Stand-in for the OPC UA stack (Opc.Ua): the namespace-0 node ids the code names, with the numbers
// that the OPC UA specification gives them (NodeIds.csv), as uint constants and as NodeIds.
namespace Opc.Ua
{
    /// <summary>
    /// Only a subset of the namespace-0 object ids is defined here, while the library's Objects
    /// class has a constant for every namespace-0 object, so any other name does not compile
    /// against this stub.
    /// </summary>
    public static class Objects
    {
        public const uint RootFolder = 84;
        public const uint ObjectsFolder = 85;
        public const uint TypesFolder = 86;
        public const uint ViewsFolder = 87;
        public const uint ObjectTypesFolder = 88;
        public const uint VariableTypesFolder = 89;
        public const uint DataTypesFolder = 90;
        public const uint ReferenceTypesFolder = 91;
        public const uint ModellingRule_Mandatory = 78;
        public const uint Server = 2253;
        public const uint Server_ServerCapabilities_AggregateFunctions = 2997;
        public const uint AggregateFunction_Interpolative = 2341;
        public const uint AggregateFunction_Average = 2342;
        public const uint AggregateFunction_TimeAverage = 2343;
        public const uint AggregateFunction_Total = 2344;
        public const uint AggregateFunction_Minimum = 2346;
        public const uint AggregateFunction_Maximum = 2347;
        public const uint AggregateFunction_Count = 2352;
        public const uint Argument_Encoding_DefaultXml = 297;
        public const uint Argument_Encoding_DefaultBinary = 298;
        public const uint WellKnownRole_Anonymous = 15644;
        public const uint WellKnownRole_AuthenticatedUser = 15656;
        public const uint WellKnownRole_Observer = 15668;
        public const uint WellKnownRole_Operator = 15680;
        public const uint WellKnownRole_Supervisor = 15692;
        public const uint WellKnownRole_SecurityAdmin = 15704;
        public const uint WellKnownRole_ConfigureAdmin = 15716;
        public const uint WellKnownRole_Engineer = 16036;
    }

    /// <summary>
    /// Only a subset of the namespace-0 object type ids is defined here; the library's ObjectTypes
    /// class names many more, such as the other event and condition types.
    /// </summary>
    public static class ObjectTypes
    {
        public const uint BaseObjectType = 58;
        public const uint FolderType = 61;
        public const uint DataTypeEncodingType = 76;
        public const uint ModellingRuleType = 77;
        public const uint ServerType = 2004;
        public const uint ServerCapabilitiesType = 2013;
        public const uint BaseEventType = 2041;
        public const uint AuditEventType = 2052;
        public const uint SystemEventType = 2130;
        public const uint BaseModelChangeEventType = 2132;
        public const uint AggregateFunctionType = 2340;
        public const uint ConditionType = 2782;
        public const uint AcknowledgeableConditionType = 2881;
        public const uint AlarmConditionType = 2915;
    }

    /// <summary>
    /// Only six variable type ids are defined here; the library's VariableTypes class names every
    /// namespace-0 variable type.
    /// </summary>
    public static class VariableTypes
    {
        public const uint BaseVariableType = 62;
        public const uint BaseDataVariableType = 63;
        public const uint PropertyType = 68;
        public const uint ServerStatusType = 2138;
        public const uint DataItemType = 2365;
        public const uint AnalogItemType = 2368;
    }

    /// <summary>
    /// Only a subset of the namespace-0 reference type ids is defined here; the library's
    /// ReferenceTypes class also names the reference types that are not listed.
    /// </summary>
    public static class ReferenceTypes
    {
        public const uint References = 31;
        public const uint NonHierarchicalReferences = 32;
        public const uint HierarchicalReferences = 33;
        public const uint HasChild = 34;
        public const uint Organizes = 35;
        public const uint HasEventSource = 36;
        public const uint HasModellingRule = 37;
        public const uint HasEncoding = 38;
        public const uint HasDescription = 39;
        public const uint HasTypeDefinition = 40;
        public const uint GeneratesEvent = 41;
        public const uint Aggregates = 44;
        public const uint HasSubtype = 45;
        public const uint HasProperty = 46;
        public const uint HasComponent = 47;
        public const uint HasNotifier = 48;
        public const uint HasOrderedComponent = 49;
    }

    /// <summary>
    /// Only two namespace-0 variable ids are defined here; the library's Variables class names
    /// every namespace-0 variable, including the other Server and ServerStatus members.
    /// </summary>
    public static class Variables
    {
        public const uint Server_NamespaceArray = 2255;
        public const uint Server_ServerStatus_State = 2259;
    }

    /// <summary>
    /// The library's ObjectIds has a NodeId for every Objects constant, but this stub has none for
    /// AggregateFunction_Minimum, AggregateFunction_Maximum or any WellKnownRole_ id, so those are
    /// only reachable here as the uint constants in Objects.
    /// </summary>
    public static class ObjectIds
    {
        public static readonly NodeId RootFolder = new NodeId(Objects.RootFolder);
        public static readonly NodeId ObjectsFolder = new NodeId(Objects.ObjectsFolder);
        public static readonly NodeId TypesFolder = new NodeId(Objects.TypesFolder);
        public static readonly NodeId ViewsFolder = new NodeId(Objects.ViewsFolder);
        public static readonly NodeId ObjectTypesFolder = new NodeId(Objects.ObjectTypesFolder);
        public static readonly NodeId VariableTypesFolder = new NodeId(Objects.VariableTypesFolder);
        public static readonly NodeId DataTypesFolder = new NodeId(Objects.DataTypesFolder);
        public static readonly NodeId ReferenceTypesFolder = new NodeId(Objects.ReferenceTypesFolder);
        public static readonly NodeId ModellingRule_Mandatory = new NodeId(Objects.ModellingRule_Mandatory);
        public static readonly NodeId Server = new NodeId(Objects.Server);
        public static readonly NodeId Server_ServerCapabilities_AggregateFunctions = new NodeId(Objects.Server_ServerCapabilities_AggregateFunctions);
        public static readonly NodeId AggregateFunction_Interpolative = new NodeId(Objects.AggregateFunction_Interpolative);
        public static readonly NodeId AggregateFunction_Average = new NodeId(Objects.AggregateFunction_Average);
        public static readonly NodeId AggregateFunction_TimeAverage = new NodeId(Objects.AggregateFunction_TimeAverage);
        public static readonly NodeId AggregateFunction_Total = new NodeId(Objects.AggregateFunction_Total);
        public static readonly NodeId AggregateFunction_Count = new NodeId(Objects.AggregateFunction_Count);
        public static readonly NodeId Argument_Encoding_DefaultXml = new NodeId(Objects.Argument_Encoding_DefaultXml);
        public static readonly NodeId Argument_Encoding_DefaultBinary = new NodeId(Objects.Argument_Encoding_DefaultBinary);
    }

    public static class ObjectTypeIds
    {
        public static readonly NodeId BaseObjectType = new NodeId(ObjectTypes.BaseObjectType);
        public static readonly NodeId FolderType = new NodeId(ObjectTypes.FolderType);
        public static readonly NodeId DataTypeEncodingType = new NodeId(ObjectTypes.DataTypeEncodingType);
        public static readonly NodeId ModellingRuleType = new NodeId(ObjectTypes.ModellingRuleType);
        public static readonly NodeId ServerType = new NodeId(ObjectTypes.ServerType);
        public static readonly NodeId ServerCapabilitiesType = new NodeId(ObjectTypes.ServerCapabilitiesType);
        public static readonly NodeId BaseEventType = new NodeId(ObjectTypes.BaseEventType);
        public static readonly NodeId AuditEventType = new NodeId(ObjectTypes.AuditEventType);
        public static readonly NodeId SystemEventType = new NodeId(ObjectTypes.SystemEventType);
        public static readonly NodeId BaseModelChangeEventType = new NodeId(ObjectTypes.BaseModelChangeEventType);
        public static readonly NodeId AggregateFunctionType = new NodeId(ObjectTypes.AggregateFunctionType);
        public static readonly NodeId ConditionType = new NodeId(ObjectTypes.ConditionType);
        public static readonly NodeId AcknowledgeableConditionType = new NodeId(ObjectTypes.AcknowledgeableConditionType);
        public static readonly NodeId AlarmConditionType = new NodeId(ObjectTypes.AlarmConditionType);
    }

    public static class VariableTypeIds
    {
        public static readonly NodeId BaseVariableType = new NodeId(VariableTypes.BaseVariableType);
        public static readonly NodeId BaseDataVariableType = new NodeId(VariableTypes.BaseDataVariableType);
        public static readonly NodeId PropertyType = new NodeId(VariableTypes.PropertyType);
        public static readonly NodeId ServerStatusType = new NodeId(VariableTypes.ServerStatusType);
        public static readonly NodeId DataItemType = new NodeId(VariableTypes.DataItemType);
        public static readonly NodeId AnalogItemType = new NodeId(VariableTypes.AnalogItemType);
    }

    public static class ReferenceTypeIds
    {
        public static readonly NodeId References = new NodeId(ReferenceTypes.References);
        public static readonly NodeId NonHierarchicalReferences = new NodeId(ReferenceTypes.NonHierarchicalReferences);
        public static readonly NodeId HierarchicalReferences = new NodeId(ReferenceTypes.HierarchicalReferences);
        public static readonly NodeId HasChild = new NodeId(ReferenceTypes.HasChild);
        public static readonly NodeId Organizes = new NodeId(ReferenceTypes.Organizes);
        public static readonly NodeId HasEventSource = new NodeId(ReferenceTypes.HasEventSource);
        public static readonly NodeId HasModellingRule = new NodeId(ReferenceTypes.HasModellingRule);
        public static readonly NodeId HasEncoding = new NodeId(ReferenceTypes.HasEncoding);
        public static readonly NodeId HasDescription = new NodeId(ReferenceTypes.HasDescription);
        public static readonly NodeId HasTypeDefinition = new NodeId(ReferenceTypes.HasTypeDefinition);
        public static readonly NodeId GeneratesEvent = new NodeId(ReferenceTypes.GeneratesEvent);
        public static readonly NodeId Aggregates = new NodeId(ReferenceTypes.Aggregates);
        public static readonly NodeId HasSubtype = new NodeId(ReferenceTypes.HasSubtype);
        public static readonly NodeId HasProperty = new NodeId(ReferenceTypes.HasProperty);
        public static readonly NodeId HasComponent = new NodeId(ReferenceTypes.HasComponent);
        public static readonly NodeId HasNotifier = new NodeId(ReferenceTypes.HasNotifier);
        public static readonly NodeId HasOrderedComponent = new NodeId(ReferenceTypes.HasOrderedComponent);
    }

    public static class VariableIds
    {
        public static readonly NodeId Server_NamespaceArray = new NodeId(Variables.Server_NamespaceArray);
        public static readonly NodeId Server_ServerStatus_State = new NodeId(Variables.Server_ServerStatus_State);
    }

    /// <summary>The namespace-0 method ids; this address space holds no namespace-0 methods, so none is named.</summary>
    public static class MethodIds
    {
    }

    /// <summary>
    /// Only a subset of the namespace-0 data type ids is defined here, while the library's
    /// DataTypeIds covers every namespace-0 data type, so a data type not listed has no NodeId
    /// field in this stub.
    /// </summary>
    public static class DataTypeIds
    {
        public static readonly NodeId Boolean = new NodeId(DataTypes.Boolean);
        public static readonly NodeId SByte = new NodeId(DataTypes.SByte);
        public static readonly NodeId Byte = new NodeId(DataTypes.Byte);
        public static readonly NodeId Int16 = new NodeId(DataTypes.Int16);
        public static readonly NodeId UInt16 = new NodeId(DataTypes.UInt16);
        public static readonly NodeId Int32 = new NodeId(DataTypes.Int32);
        public static readonly NodeId UInt32 = new NodeId(DataTypes.UInt32);
        public static readonly NodeId Int64 = new NodeId(DataTypes.Int64);
        public static readonly NodeId UInt64 = new NodeId(DataTypes.UInt64);
        public static readonly NodeId Float = new NodeId(DataTypes.Float);
        public static readonly NodeId Double = new NodeId(DataTypes.Double);
        public static readonly NodeId String = new NodeId(DataTypes.String);
        public static readonly NodeId DateTime = new NodeId(DataTypes.DateTime);
        public static readonly NodeId Guid = new NodeId(DataTypes.Guid);
        public static readonly NodeId ByteString = new NodeId(DataTypes.ByteString);
        public static readonly NodeId XmlElement = new NodeId(DataTypes.XmlElement);
        public static readonly NodeId NodeId = new NodeId(DataTypes.NodeId);
        public static readonly NodeId ExpandedNodeId = new NodeId(DataTypes.ExpandedNodeId);
        public static readonly NodeId StatusCode = new NodeId(DataTypes.StatusCode);
        public static readonly NodeId QualifiedName = new NodeId(DataTypes.QualifiedName);
        public static readonly NodeId LocalizedText = new NodeId(DataTypes.LocalizedText);
        public static readonly NodeId Structure = new NodeId(DataTypes.Structure);
        public static readonly NodeId DataValue = new NodeId(DataTypes.DataValue);
        public static readonly NodeId BaseDataType = new NodeId(DataTypes.BaseDataType);
        public static readonly NodeId DiagnosticInfo = new NodeId(DataTypes.DiagnosticInfo);
        public static readonly NodeId Number = new NodeId(DataTypes.Number);
        public static readonly NodeId Integer = new NodeId(DataTypes.Integer);
        public static readonly NodeId UInteger = new NodeId(DataTypes.UInteger);
        public static readonly NodeId Enumeration = new NodeId(DataTypes.Enumeration);
        public static readonly NodeId Image = new NodeId(DataTypes.Image);
        public static readonly NodeId PermissionType = new NodeId(DataTypes.PermissionType);
        public static readonly NodeId AccessRestrictionType = new NodeId(DataTypes.AccessRestrictionType);
        public static readonly NodeId RolePermissionType = new NodeId(DataTypes.RolePermissionType);
        public static readonly NodeId DataTypeDefinition = new NodeId(DataTypes.DataTypeDefinition);
        public static readonly NodeId StructureType = new NodeId(DataTypes.StructureType);
        public static readonly NodeId StructureDefinition = new NodeId(DataTypes.StructureDefinition);
        public static readonly NodeId EnumDefinition = new NodeId(DataTypes.EnumDefinition);
        public static readonly NodeId StructureField = new NodeId(DataTypes.StructureField);
        public static readonly NodeId EnumField = new NodeId(DataTypes.EnumField);
        public static readonly NodeId IdType = new NodeId(DataTypes.IdType);
        public static readonly NodeId NodeClass = new NodeId(DataTypes.NodeClass);
        public static readonly NodeId Duration = new NodeId(DataTypes.Duration);
        public static readonly NodeId Date = new NodeId(DataTypes.Date);
        public static readonly NodeId UtcTime = new NodeId(DataTypes.UtcTime);
        public static readonly NodeId LocaleId = new NodeId(DataTypes.LocaleId);
        public static readonly NodeId Argument = new NodeId(DataTypes.Argument);
        public static readonly NodeId BuildInfo = new NodeId(DataTypes.BuildInfo);
        public static readonly NodeId ServerState = new NodeId(DataTypes.ServerState);
        public static readonly NodeId ServerStatusDataType = new NodeId(DataTypes.ServerStatusDataType);
        public static readonly NodeId Range = new NodeId(DataTypes.Range);
        public static readonly NodeId EUInformation = new NodeId(DataTypes.EUInformation);
        public static readonly NodeId Annotation = new NodeId(DataTypes.Annotation);
        public static readonly NodeId EnumValueType = new NodeId(DataTypes.EnumValueType);
        public static readonly NodeId AxisScaleEnumeration = new NodeId(DataTypes.AxisScaleEnumeration);
    }

    /// <summary>The browse names of the namespace-0 nodes above.</summary>
    public static class BrowseNames
    {
        /// <summary>
        /// Only the browse names of the nodes named in this file are defined here; the library's
        /// BrowseNames class has one for every namespace-0 node.
        /// </summary>
        public const string AccessRestrictionType = "AccessRestrictionType";
        public const string AcknowledgeableConditionType = "AcknowledgeableConditionType";
        public const string AggregateFunctionType = "AggregateFunctionType";
        public const string Aggregates = "Aggregates";
        public const string AlarmConditionType = "AlarmConditionType";
        public const string AnalogItemType = "AnalogItemType";
        public const string Annotation = "Annotation";
        public const string Argument = "Argument";
        public const string AuditEventType = "AuditEventType";
        public const string AxisScaleEnumeration = "AxisScaleEnumeration";
        public const string BaseDataType = "BaseDataType";
        public const string BaseDataVariableType = "BaseDataVariableType";
        public const string BaseEventType = "BaseEventType";
        public const string BaseModelChangeEventType = "BaseModelChangeEventType";
        public const string BaseObjectType = "BaseObjectType";
        public const string BaseVariableType = "BaseVariableType";
        public const string Boolean = "Boolean";
        public const string BuildInfo = "BuildInfo";
        public const string Byte = "Byte";
        public const string ByteString = "ByteString";
        public const string ConditionType = "ConditionType";
        public const string DataItemType = "DataItemType";
        public const string DataTypeDefinition = "DataTypeDefinition";
        public const string DataTypeEncodingType = "DataTypeEncodingType";
        public const string DataTypesFolder = "DataTypesFolder";
        public const string DataValue = "DataValue";
        public const string Date = "Date";
        public const string DateTime = "DateTime";
        public const string DiagnosticInfo = "DiagnosticInfo";
        public const string Double = "Double";
        public const string Duration = "Duration";
        public const string EUInformation = "EUInformation";
        public const string EnumDefinition = "EnumDefinition";
        public const string EnumField = "EnumField";
        public const string EnumValueType = "EnumValueType";
        public const string Enumeration = "Enumeration";
        public const string ExpandedNodeId = "ExpandedNodeId";
        public const string Float = "Float";
        public const string FolderType = "FolderType";
        public const string GeneratesEvent = "GeneratesEvent";
        public const string Guid = "Guid";
        public const string HasChild = "HasChild";
        public const string HasComponent = "HasComponent";
        public const string HasDescription = "HasDescription";
        public const string HasEncoding = "HasEncoding";
        public const string HasEventSource = "HasEventSource";
        public const string HasModellingRule = "HasModellingRule";
        public const string HasNotifier = "HasNotifier";
        public const string HasOrderedComponent = "HasOrderedComponent";
        public const string HasProperty = "HasProperty";
        public const string HasSubtype = "HasSubtype";
        public const string HasTypeDefinition = "HasTypeDefinition";
        public const string HierarchicalReferences = "HierarchicalReferences";
        public const string IdType = "IdType";
        public const string Image = "Image";
        public const string Int16 = "Int16";
        public const string Int32 = "Int32";
        public const string Int64 = "Int64";
        public const string Integer = "Integer";
        public const string LocaleId = "LocaleId";
        public const string LocalizedText = "LocalizedText";
        public const string ModellingRuleType = "ModellingRuleType";
        public const string NodeClass = "NodeClass";
        public const string NodeId = "NodeId";
        public const string NonHierarchicalReferences = "NonHierarchicalReferences";
        public const string Number = "Number";
        public const string ObjectTypesFolder = "ObjectTypesFolder";
        public const string ObjectsFolder = "ObjectsFolder";
        public const string Organizes = "Organizes";
        public const string PermissionType = "PermissionType";
        public const string PropertyType = "PropertyType";
        public const string QualifiedName = "QualifiedName";
        public const string Range = "Range";
        public const string ReferenceTypesFolder = "ReferenceTypesFolder";
        public const string References = "References";
        public const string RolePermissionType = "RolePermissionType";
        public const string RootFolder = "RootFolder";
        public const string SByte = "SByte";
        public const string Server = "Server";
        public const string ServerCapabilitiesType = "ServerCapabilitiesType";
        public const string ServerState = "ServerState";
        public const string ServerStatusDataType = "ServerStatusDataType";
        public const string ServerStatusType = "ServerStatusType";
        public const string ServerType = "ServerType";
        public const string StatusCode = "StatusCode";
        public const string String = "String";
        public const string Structure = "Structure";
        public const string StructureDefinition = "StructureDefinition";
        public const string StructureField = "StructureField";
        public const string StructureType = "StructureType";
        public const string SystemEventType = "SystemEventType";
        public const string TypesFolder = "TypesFolder";
        public const string UInt16 = "UInt16";
        public const string UInt32 = "UInt32";
        public const string UInt64 = "UInt64";
        public const string UInteger = "UInteger";
        public const string UtcTime = "UtcTime";
        public const string VariableTypesFolder = "VariableTypesFolder";
        public const string ViewsFolder = "ViewsFolder";
        public const string XmlElement = "XmlElement";
    }
}
