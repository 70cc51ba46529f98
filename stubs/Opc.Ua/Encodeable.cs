// Stand-in for the OPC UA stack (Opc.Ua): the encodeable contract, the encoder and decoder interfaces,
// the factory that maps type and encoding ids to CLR types, and the message context with its limits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace Opc.Ua
{
    /// <summary>A structure that decodes itself field by field.</summary>
    public interface IEncodeable
    {
        /// <summary>The data type id.</summary>
        ExpandedNodeId TypeId { get; }
        ExpandedNodeId BinaryEncodingId { get; }
        ExpandedNodeId XmlEncodingId { get; }
        void Decode(IDecoder decoder);
        bool IsEqual(IEncodeable encodeable);
    }

    /// <summary>An encodeable whose data type is set at run time (structures known only from the server's type system).</summary>
    public interface IComplexTypeInstance : IEncodeable
    {
        new ExpandedNodeId TypeId { get; set; }
    }

    /// <summary>Looks up the data types of a server: the supertype of a data type.</summary>
    public interface ITypeTable
    {
        NodeId FindSuperType(NodeId typeId);
    }

    /// <summary>Writes the fields of an encodeable.</summary>
    public interface IEncoder
    {
        void PushNamespace(string namespaceUri);
        void PopNamespace();
        void WriteBoolean(string fieldName, bool value);
        void WriteDouble(string fieldName, double value);
    }

    /// <summary>Reads the fields of a message in one of the OPC UA encodings.</summary>
    public interface IDecoder
    {
        ServiceMessageContext Context { get; }
        void PushNamespace(string namespaceUri);
        void PopNamespace();
        bool ReadBoolean(string fieldName);
        sbyte ReadSByte(string fieldName);
        byte ReadByte(string fieldName);
        short ReadInt16(string fieldName);
        ushort ReadUInt16(string fieldName);
        int ReadInt32(string fieldName);
        uint ReadUInt32(string fieldName);
        long ReadInt64(string fieldName);
        ulong ReadUInt64(string fieldName);
        float ReadFloat(string fieldName);
        double ReadDouble(string fieldName);
        string ReadString(string fieldName);
        DateTime ReadDateTime(string fieldName);
        Guid ReadGuid(string fieldName);
        byte[] ReadByteString(string fieldName);
        XmlElement ReadXmlElement(string fieldName);
        NodeId ReadNodeId(string fieldName);
        ExpandedNodeId ReadExpandedNodeId(string fieldName);
        StatusCode ReadStatusCode(string fieldName);
        DiagnosticInfo ReadDiagnosticInfo(string fieldName);
        QualifiedName ReadQualifiedName(string fieldName);
        LocalizedText ReadLocalizedText(string fieldName);
        Variant ReadVariant(string fieldName);
        DataValue ReadDataValue(string fieldName);
        ExtensionObject ReadExtensionObject(string fieldName);
        IEncodeable ReadEncodeable(string fieldName, Type systemType, ExpandedNodeId encodeableTypeId = null);
        Int32Collection ReadInt32Array(string fieldName);
        UInt32Collection ReadUInt32Array(string fieldName);
        StringCollection ReadStringArray(string fieldName);
        ExtensionObjectCollection ReadExtensionObjectArray(string fieldName);
        /// <summary>Reads an array (or, for a value rank above one, a Matrix) of a built-in type or of encodeables.</summary>
        Array ReadArray(string fieldName, int valueRank, BuiltInType builtInType, Type systemType = null, ExpandedNodeId encodeableTypeId = null);
    }

    /// <summary>
    /// The typed reads that every decoder shares, over its own reads of a value or an array of a built-in type.
    /// Each decoder keeps its state in its own private fields.
    /// </summary>
    public abstract class DecoderBase : IDecoder
    {
        public abstract ServiceMessageContext Context { get; }
        public abstract void PushNamespace(string namespaceUri);
        public abstract void PopNamespace();
        public abstract IEncodeable ReadEncodeable(string fieldName, Type systemType, ExpandedNodeId encodeableTypeId = null);
        public abstract Array ReadArray(string fieldName, int valueRank, BuiltInType builtInType, Type systemType = null, ExpandedNodeId encodeableTypeId = null);

        /// <summary>Reads a scalar of a built-in type; a missing field gives the type's default value.</summary>
        protected abstract object ReadValue(string fieldName, BuiltInType builtInType);

        private T Read<T>(string fieldName, BuiltInType builtInType)
        {
            object value = ReadValue(fieldName, builtInType);
            return value == null ? default(T) : (T)value;
        }

        public bool ReadBoolean(string fieldName) { return Read<bool>(fieldName, BuiltInType.Boolean); }
        public sbyte ReadSByte(string fieldName) { return Read<sbyte>(fieldName, BuiltInType.SByte); }
        public byte ReadByte(string fieldName) { return Read<byte>(fieldName, BuiltInType.Byte); }
        public short ReadInt16(string fieldName) { return Read<short>(fieldName, BuiltInType.Int16); }
        public ushort ReadUInt16(string fieldName) { return Read<ushort>(fieldName, BuiltInType.UInt16); }
        public int ReadInt32(string fieldName) { return Read<int>(fieldName, BuiltInType.Int32); }
        public uint ReadUInt32(string fieldName) { return Read<uint>(fieldName, BuiltInType.UInt32); }
        public long ReadInt64(string fieldName) { return Read<long>(fieldName, BuiltInType.Int64); }
        public ulong ReadUInt64(string fieldName) { return Read<ulong>(fieldName, BuiltInType.UInt64); }
        public float ReadFloat(string fieldName) { return Read<float>(fieldName, BuiltInType.Float); }
        public double ReadDouble(string fieldName) { return Read<double>(fieldName, BuiltInType.Double); }
        public string ReadString(string fieldName) { return Read<string>(fieldName, BuiltInType.String); }
        public DateTime ReadDateTime(string fieldName) { return Read<DateTime>(fieldName, BuiltInType.DateTime); }
        public Guid ReadGuid(string fieldName) { return Read<Guid>(fieldName, BuiltInType.Guid); }
        public byte[] ReadByteString(string fieldName) { return Read<byte[]>(fieldName, BuiltInType.ByteString); }
        public XmlElement ReadXmlElement(string fieldName) { return Read<XmlElement>(fieldName, BuiltInType.XmlElement); }
        public NodeId ReadNodeId(string fieldName) { return Read<NodeId>(fieldName, BuiltInType.NodeId); }
        public ExpandedNodeId ReadExpandedNodeId(string fieldName) { return Read<ExpandedNodeId>(fieldName, BuiltInType.ExpandedNodeId); }
        public StatusCode ReadStatusCode(string fieldName) { return Read<StatusCode>(fieldName, BuiltInType.StatusCode); }
        public DiagnosticInfo ReadDiagnosticInfo(string fieldName) { return Read<DiagnosticInfo>(fieldName, BuiltInType.DiagnosticInfo); }
        public QualifiedName ReadQualifiedName(string fieldName) { return Read<QualifiedName>(fieldName, BuiltInType.QualifiedName); }
        public LocalizedText ReadLocalizedText(string fieldName) { return Read<LocalizedText>(fieldName, BuiltInType.LocalizedText); }
        public Variant ReadVariant(string fieldName) { return Read<Variant>(fieldName, BuiltInType.Variant); }
        public DataValue ReadDataValue(string fieldName) { return Read<DataValue>(fieldName, BuiltInType.DataValue); }
        public ExtensionObject ReadExtensionObject(string fieldName) { return Read<ExtensionObject>(fieldName, BuiltInType.ExtensionObject); }

        private TCollection ReadCollection<T, TCollection>(string fieldName, BuiltInType builtInType) where TCollection : List<T>, new()
        {
            Array array = ReadArray(fieldName, ValueRanks.OneDimension, builtInType);
            if (array == null) return null;
            TCollection collection = new TCollection();
            collection.AddRange(array.Cast<T>());
            return collection;
        }

        public Int32Collection ReadInt32Array(string fieldName) { return ReadCollection<int, Int32Collection>(fieldName, BuiltInType.Int32); }
        public UInt32Collection ReadUInt32Array(string fieldName) { return ReadCollection<uint, UInt32Collection>(fieldName, BuiltInType.UInt32); }
        public StringCollection ReadStringArray(string fieldName) { return ReadCollection<string, StringCollection>(fieldName, BuiltInType.String); }
        public ExtensionObjectCollection ReadExtensionObjectArray(string fieldName) { return ReadCollection<ExtensionObject, ExtensionObjectCollection>(fieldName, BuiltInType.ExtensionObject); }

        /// <summary>Reads the fields of a DataValue (XML and JSON name its status differently).</summary>
        protected DataValue ReadDataValueFields(string statusFieldName)
        {
            DataValue value = new DataValue(ReadVariant("Value"), ReadStatusCode(statusFieldName));
            value.SourceTimestamp = ReadDateTime("SourceTimestamp");
            value.SourcePicoseconds = ReadUInt16("SourcePicoseconds");
            value.ServerTimestamp = ReadDateTime("ServerTimestamp");
            value.ServerPicoseconds = ReadUInt16("ServerPicoseconds");
            return value;
        }

        /// <summary>Creates the encodeable of a type, or fails with BadDecodingError.</summary>
        protected static IEncodeable CreateEncodeable(Type systemType, ExpandedNodeId encodeableTypeId)
        {
            IEncodeable encodeable = systemType == null ? null : Activator.CreateInstance(systemType) as IEncodeable;
            if (encodeable == null)
            {
                throw new ServiceResultException(StatusCodes.BadDecodingError, Utils.Format("Cannot decode type '{0}'.", systemType));
            }
            if (encodeableTypeId != null && encodeable is IComplexTypeInstance instance) instance.TypeId = encodeableTypeId;
            return encodeable;
        }

        /// <summary>Fails with BadEncodingLimitsExceeded when a nesting level exceeds the context's limit.</summary>
        protected static void CheckNestingLevel(uint nestingLevel, ServiceMessageContext context)
        {
            if (nestingLevel > context.MaxEncodingNestingLevels)
            {
                throw ServiceResultException.Create(StatusCodes.BadEncodingLimitsExceeded, "Maximum nesting level of {0} was exceeded", context.MaxEncodingNestingLevels);
            }
        }

        /// <summary>Fails with BadEncodingLimitsExceeded when an array is longer than the context allows.</summary>
        protected static void CheckArrayLength(int length, ServiceMessageContext context)
        {
            if (context.MaxArrayLength > 0 && length > context.MaxArrayLength)
            {
                throw ServiceResultException.Create(StatusCodes.BadEncodingLimitsExceeded, "Array length {0} exceeds the limit of {1}.", length, context.MaxArrayLength);
            }
        }

        /// <summary>A typed array of the values read, or a Matrix for more than one dimension.</summary>
        protected static Array ToTypedArray(IList<object> values, BuiltInType builtInType, Type systemType)
        {
            Type elementType = systemType ?? TypeInfo.GetSystemType(builtInType, ValueRanks.Scalar) ?? typeof(object);
            Array array = Array.CreateInstance(elementType, values.Count);
            for (int ii = 0; ii < values.Count; ii++) array.SetValue(values[ii], ii);
            return array;
        }

        /// <summary>The absolute form of a type id read from the wire (namespace index replaced by its URI).</summary>
        protected static ExpandedNodeId ToAbsoluteId(ExpandedNodeId typeId, ServiceMessageContext context)
        {
            if (typeId == null || typeId.IsAbsolute) return typeId;
            return NodeId.ToExpandedNodeId(ExpandedNodeId.ToNodeId(typeId, context.NamespaceUris), context.NamespaceUris);
        }
    }

    /// <summary>Maps data type and encoding ids to the encodeable types that implement them.</summary>
    public interface IEncodeableFactory
    {
        Type GetSystemType(ExpandedNodeId typeId);
        void AddEncodeableType(Type systemType);
        void AddEncodeableType(ExpandedNodeId encodingId, Type systemType);
    }

    public class EncodeableFactory : IEncodeableFactory
    {
        private readonly Dictionary<ExpandedNodeId, Type> m_types = new Dictionary<ExpandedNodeId, Type>();

        /// <summary>The factory that holds the stack's own encodeable types.</summary>
        public static readonly EncodeableFactory GlobalFactory = new EncodeableFactory(typeof(Argument));

        public EncodeableFactory(IEncodeableFactory factory)
        {
            EncodeableFactory source = factory as EncodeableFactory;
            if (source != null) lock (source.m_types) foreach (var entry in source.m_types) m_types[entry.Key] = entry.Value;
        }

        private EncodeableFactory(params Type[] systemTypes) { foreach (Type type in systemTypes) AddEncodeableType(type); }

        /// <summary>Registers a type under its data type id and its binary and XML encoding ids.</summary>
        public void AddEncodeableType(Type systemType)
        {
            IEncodeable encodeable = (IEncodeable)Activator.CreateInstance(systemType);
            foreach (ExpandedNodeId id in new[] { encodeable.TypeId, encodeable.BinaryEncodingId, encodeable.XmlEncodingId })
            {
                if (!NodeId.IsNull(id)) AddEncodeableType(id, systemType);
            }
        }

        public void AddEncodeableType(ExpandedNodeId encodingId, Type systemType) { lock (m_types) m_types[encodingId] = systemType; }

        public Type GetSystemType(ExpandedNodeId typeId)
        {
            Type type;
            lock (m_types) return typeId != null && m_types.TryGetValue(typeId, out type) ? type : null;
        }

        /// <summary>The XML name of an encodeable type: its data contract name and namespace.</summary>
        public static XmlQualifiedName GetXmlName(Type type)
        {
            DataContractAttribute contract = type.GetCustomAttribute<DataContractAttribute>();
            string name = contract != null && contract.Name != null ? contract.Name : type.Name;
            string ns = contract != null && contract.Namespace != null ? contract.Namespace : Namespaces.OpcUaXsd;
            return new XmlQualifiedName(name, ns);
        }
    }

    /// <summary>What a decoder needs to know: the namespace table, the types and the limits.</summary>
    public class ServiceMessageContext
    {
        public ServiceMessageContext()
        {
            NamespaceUris = new NamespaceTable();
            Factory = new EncodeableFactory(EncodeableFactory.GlobalFactory);
        }

        public int MaxStringLength { get; set; }
        public int MaxByteStringLength { get; set; }
        public int MaxArrayLength { get; set; }
        public uint MaxEncodingNestingLevels { get; set; } = 200;
        public NamespaceTable NamespaceUris { get; set; }
        public IEncodeableFactory Factory { get; set; }
    }

    /// <summary>A list of encodeables.</summary>
    public class IEncodeableCollection : List<IEncodeable> { }
}
