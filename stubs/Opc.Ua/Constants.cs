// Stand-in for the OPC UA stack (Opc.Ua): attribute ids, node classes, value ranks, access levels and the
// enumerations of OPC UA Part 3/Part 4, with their specification values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Opc.Ua
{
    /// <summary>The attribute ids of OPC UA Part 6.</summary>
    public static class Attributes
    {
        public const uint NodeId = 1;
        public const uint NodeClass = 2;
        public const uint BrowseName = 3;
        public const uint DisplayName = 4;
        public const uint Description = 5;
        public const uint WriteMask = 6;
        public const uint UserWriteMask = 7;
        public const uint IsAbstract = 8;
        public const uint Symmetric = 9;
        public const uint InverseName = 10;
        public const uint ContainsNoLoops = 11;
        public const uint EventNotifier = 12;
        public const uint Value = 13;
        public const uint DataType = 14;
        public const uint ValueRank = 15;
        public const uint ArrayDimensions = 16;
        public const uint AccessLevel = 17;
        public const uint UserAccessLevel = 18;
        public const uint MinimumSamplingInterval = 19;
        public const uint Historizing = 20;
        public const uint Executable = 21;
        public const uint UserExecutable = 22;
        public const uint DataTypeDefinition = 23;
        public const uint RolePermissions = 24;
        public const uint UserRolePermissions = 25;
        public const uint AccessRestrictions = 26;
        public const uint AccessLevelEx = 27;

        private static readonly Dictionary<uint, string> s_names = typeof(Attributes)
            .GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral)
            .ToDictionary(f => (uint)f.GetValue(null), f => f.Name);

        public static string GetBrowseName(uint attributeId)
        {
            string name;
            return s_names.TryGetValue(attributeId, out name) ? name : string.Empty;
        }

        public static uint[] GetIdentifiers() { return s_names.Keys.OrderBy(k => k).ToArray(); }
    }

    [Flags]
    public enum NodeClass
    {
        Unspecified = 0, Object = 1, Variable = 2, Method = 4, ObjectType = 8, VariableType = 16, ReferenceType = 32, DataType = 64, View = 128
    }

    public static class ValueRanks
    {
        public const int ScalarOrOneDimension = -3;
        public const int Any = -2;
        public const int Scalar = -1;
        public const int OneOrMoreDimensions = 0;
        public const int OneDimension = 1;
    }

    public static class AccessLevels
    {
        public const byte CurrentRead = 1;
        public const byte CurrentWrite = 2;
        public const byte CurrentReadOrWrite = 3;
        public const byte HistoryRead = 4;
        public const byte HistoryWrite = 8;
        public const byte HistoryReadOrWrite = 12;
        public const byte SemanticChange = 16;
        public const byte StatusWrite = 32;
        public const byte TimestampWrite = 64;
    }

    public static class EventNotifiers
    {
        public const byte SubscribeToEvents = 1;
        public const byte HistoryRead = 4;
        public const byte HistoryWrite = 8;
    }

    [Flags]
    public enum AttributeWriteMask : uint
    {
        None = 0, AccessLevel = 1, ArrayDimensions = 2, BrowseName = 4, ContainsNoLoops = 8, DataType = 16, Description = 32,
        DisplayName = 64, EventNotifier = 128, Executable = 256, Historizing = 512, InverseName = 1024, IsAbstract = 2048,
        MinimumSamplingInterval = 4096, NodeClass = 8192, NodeId = 16384, Symmetric = 32768, UserAccessLevel = 65536,
        UserExecutable = 131072, UserWriteMask = 262144, ValueRank = 524288, WriteMask = 1048576, ValueForVariableType = 2097152,
        DataTypeDefinition = 4194304, RolePermissions = 8388608, AccessRestrictions = 16777216, AccessLevelEx = 33554432
    }

    [Flags]
    public enum PermissionType : uint
    {
        None = 0, Browse = 1, ReadRolePermissions = 2, WriteAttribute = 4, WriteRolePermissions = 8, WriteHistorizing = 16,
        Read = 32, Write = 64, ReadHistory = 128, InsertHistory = 256, ModifyHistory = 512, DeleteHistory = 1024,
        ReceiveEvents = 2048, Call = 4096, AddReference = 8192, RemoveReference = 16384, DeleteNode = 32768, AddNode = 65536
    }

    [Flags]
    public enum AccessRestrictionType : ushort { None = 0, SigningRequired = 1, EncryptionRequired = 2, SessionRequired = 4 }

    public enum BrowseDirection { Forward = 0, Inverse = 1, Both = 2, Invalid = 3 }
    public enum TimestampsToReturn { Source = 0, Server = 1, Both = 2, Neither = 3, Invalid = 4 }
    public enum MessageSecurityMode { Invalid = 0, None = 1, Sign = 2, SignAndEncrypt = 3 }
    public enum UserTokenType { Anonymous = 0, UserName = 1, Certificate = 2, IssuedToken = 3 }
    public enum ApplicationType { Server = 0, Client = 1, ClientAndServer = 2, DiscoveryServer = 3 }
    /// <summary>Whether an endpoint's transport carries the binary encoding.</summary>
    public enum BinaryEncodingSupport { Optional = 0, Required = 1, None = 2 }
    public enum DataChangeTrigger { Status = 0, StatusValue = 1, StatusValueTimestamp = 2 }
    public enum DeadbandType { None = 0, Absolute = 1, Percent = 2 }
    public enum MonitoringMode { Disabled = 0, Sampling = 1, Reporting = 2 }
    public enum ServerState { Running = 0, Failed = 1, NoConfiguration = 2, Suspended = 3, Shutdown = 4, Test = 5, CommunicationFault = 6, Unknown = 7 }
    public enum HistoryUpdateType { Insert = 1, Replace = 2, Update = 3, Delete = 4 }
    public enum PerformUpdateType { Insert = 1, Replace = 2, Update = 3, Remove = 4 }
    public enum StructureType { Structure = 0, StructureWithOptionalFields = 1, Union = 2 }
    public enum AxisScaleEnumeration { Linear = 0, Log = 1, Ln = 2 }
    public enum FilterOperator
    {
        Equals = 0, IsNull = 1, GreaterThan = 2, LessThan = 3, GreaterThanOrEqual = 4, LessThanOrEqual = 5, Like = 6, Not = 7,
        Between = 8, InList = 9, And = 10, Or = 11, Cast = 12, InView = 13, OfType = 14, RelatedTo = 15, BitwiseAnd = 16, BitwiseOr = 17
    }

    /// <summary>The well-known namespace URIs.</summary>
    public static class Namespaces
    {
        public const string OpcUa = "http://opcfoundation.org/UA/";
        public const string OpcUaXsd = "http://opcfoundation.org/UA/2008/02/Types.xsd";
        public const string OpcUaConfig = "http://opcfoundation.org/UA/SDK/Configuration.xsd";
    }

    /// <summary>The namespace-0 data type ids as numbers, and the mapping of data types to built-in types.</summary>
    public static class DataTypes
    {
        public const uint Boolean = 1;
        public const uint SByte = 2;
        public const uint Byte = 3;
        public const uint Int16 = 4;
        public const uint UInt16 = 5;
        public const uint Int32 = 6;
        public const uint UInt32 = 7;
        public const uint Int64 = 8;
        public const uint UInt64 = 9;
        public const uint Float = 10;
        public const uint Double = 11;
        public const uint String = 12;
        public const uint DateTime = 13;
        public const uint Guid = 14;
        public const uint ByteString = 15;
        public const uint XmlElement = 16;
        public const uint NodeId = 17;
        public const uint ExpandedNodeId = 18;
        public const uint StatusCode = 19;
        public const uint QualifiedName = 20;
        public const uint LocalizedText = 21;
        public const uint Structure = 22;
        public const uint DataValue = 23;
        public const uint BaseDataType = 24;
        public const uint DiagnosticInfo = 25;
        public const uint Number = 26;
        public const uint Integer = 27;
        public const uint UInteger = 28;
        public const uint Enumeration = 29;
        public const uint Image = 30;
        public const uint PermissionType = 94;
        public const uint AccessRestrictionType = 95;
        public const uint RolePermissionType = 96;
        public const uint DataTypeDefinition = 97;
        public const uint StructureType = 98;
        public const uint StructureDefinition = 99;
        public const uint EnumDefinition = 100;
        public const uint StructureField = 101;
        public const uint EnumField = 102;
        public const uint IdType = 256;
        public const uint NodeClass = 257;
        public const uint Duration = 290;
        public const uint Date = 293;
        public const uint UtcTime = 294;
        public const uint LocaleId = 295;
        public const uint Argument = 296;
        public const uint BuildInfo = 338;
        public const uint ServerState = 852;
        public const uint ServerStatusDataType = 862;
        public const uint Range = 884;
        public const uint EUInformation = 887;
        public const uint Annotation = 891;
        public const uint EnumValueType = 7594;
        public const uint AxisScaleEnumeration = 12077;

        /// <summary>
        /// The built-in type of a namespace-0 data type: ids 1-25 are the built-in types themselves, the
        /// abstract number types and enumerations map to their encoding, and any other numeric id is
        /// returned as its own number.
        /// </summary>
        public static BuiltInType GetBuiltInType(NodeId dataTypeId)
        {
            if (dataTypeId == null || dataTypeId.NamespaceIndex != 0 || dataTypeId.IdType != global::Opc.Ua.IdType.Numeric) return BuiltInType.Null;
            uint id = (uint)dataTypeId.Identifier;
            switch (id)
            {
                case Enumeration: case IdType: case NodeClass: case ServerState: case StructureType: case AxisScaleEnumeration: return BuiltInType.Int32;
                case Duration: return BuiltInType.Double;
                case Date: case UtcTime: return BuiltInType.DateTime;
                case LocaleId: return BuiltInType.String;
                case PermissionType: return BuiltInType.UInt32;
                case AccessRestrictionType: return BuiltInType.UInt16;
                case Image: return BuiltInType.ByteString;
            }
            return (BuiltInType)id;
        }

        /// <summary>The CLR type of a data type: a registered encodeable type, else the type of its built-in type.</summary>
        public static Type GetSystemType(ExpandedNodeId dataTypeId, IEncodeableFactory factory)
        {
            Type type = factory != null ? factory.GetSystemType(dataTypeId) : null;
            if (type != null || dataTypeId == null || dataTypeId.IsAbsolute) return type;
            BuiltInType builtInType = GetBuiltInType((NodeId)dataTypeId);
            return builtInType > BuiltInType.Null && builtInType <= BuiltInType.DiagnosticInfo ? TypeInfo.GetSystemType(builtInType, ValueRanks.Scalar) : null;
        }
    }
}
