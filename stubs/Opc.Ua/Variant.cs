// Stand-in for the OPC UA stack (Opc.Ua): Variant with its TypeInfo, Matrix, DataValue and ExtensionObject,
// the value containers of OPC UA Part 6.
using System;
using System.Collections;
using System.Linq;
using System.Xml;

namespace Opc.Ua
{
    /// <summary>The built-in type and value rank of a value.</summary>
    public class TypeInfo
    {
        public static readonly TypeInfo Unknown = new TypeInfo(BuiltInType.Null, ValueRanks.Any);

        public TypeInfo(BuiltInType builtInType, int valueRank) { BuiltInType = builtInType; ValueRank = valueRank; }

        public BuiltInType BuiltInType { get; private set; }
        public int ValueRank { get; private set; }

        /// <summary>
        /// These are the only predefined type infos in this stub, whereas the OPC UA stack's
        /// TypeInfo.Scalars and TypeInfo.Arrays have one for every built-in type.
        /// </summary>
        public static class Scalars
        {
            public static readonly TypeInfo ExtensionObject = new TypeInfo(BuiltInType.ExtensionObject, ValueRanks.Scalar);
        }

        public static class Arrays
        {
            public static readonly TypeInfo ExtensionObject = new TypeInfo(BuiltInType.ExtensionObject, ValueRanks.OneDimension);
            public static readonly TypeInfo Variant = new TypeInfo(BuiltInType.Variant, ValueRanks.OneDimension);
        }

        /// <summary>
        /// The Guid built-in type maps to System.Guid here, so GetSystemType and GetDefaultValue
        /// give Guid and Guid.Empty. The OPC UA stack uses its own Uuid type for this built-in type
        /// instead.
        /// </summary>
        private static readonly Type[] s_systemTypes =
        {
            null, typeof(bool), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long),
            typeof(ulong), typeof(float), typeof(double), typeof(string), typeof(DateTime), typeof(Guid), typeof(byte[]),
            typeof(XmlElement), typeof(NodeId), typeof(ExpandedNodeId), typeof(StatusCode), typeof(QualifiedName),
            typeof(LocalizedText), typeof(ExtensionObject), typeof(DataValue), typeof(Variant), typeof(DiagnosticInfo)
        };

        /// <summary>The built-in type of a CLR type (encodeables are extension objects, enums Int32), or Null.</summary>
        public static BuiltInType GetBuiltInType(Type type)
        {
            if (type == null) return BuiltInType.Null;
            if (type.IsEnum) return BuiltInType.Int32;
            if (typeof(IEncodeable).IsAssignableFrom(type)) return BuiltInType.ExtensionObject;
            if (typeof(XmlElement).IsAssignableFrom(type)) return BuiltInType.XmlElement;
            if (type == typeof(object)) return BuiltInType.Variant;
            int index = Array.IndexOf(s_systemTypes, type);
            return index > 0 ? (BuiltInType)index : BuiltInType.Null;
        }

        /// <summary>The type info of a value; arrays and matrices give the element type and their rank.</summary>
        public static TypeInfo Construct(object value)
        {
            if (value == null) return Unknown;
            if (value is Matrix matrix) return new TypeInfo(matrix.TypeInfo.BuiltInType, matrix.Dimensions.Length);
            Type type = value.GetType();
            if (type == typeof(byte[])) return new TypeInfo(BuiltInType.ByteString, ValueRanks.Scalar);
            if (type.IsArray)
            {
                BuiltInType element = GetBuiltInType(type.GetElementType());
                return element == BuiltInType.Null ? Unknown : new TypeInfo(element, type.GetArrayRank());
            }
            if (value is IList list && type.IsGenericType)
            {
                BuiltInType element = GetBuiltInType(type.GetGenericArguments()[0]);
                return element == BuiltInType.Null ? Unknown : new TypeInfo(element, ValueRanks.OneDimension);
            }
            BuiltInType builtInType = GetBuiltInType(type);
            return builtInType == BuiltInType.Null ? Unknown : new TypeInfo(builtInType, ValueRanks.Scalar);
        }

        /// <summary>The CLR type of a built-in type: the scalar type, or a one-dimensional array of it.</summary>
        public static Type GetSystemType(BuiltInType builtInType, int valueRank)
        {
            int index = (int)builtInType;
            Type scalar = index > 0 && index < s_systemTypes.Length ? s_systemTypes[index]
                : builtInType == BuiltInType.Enumeration ? typeof(int) : null;
            if (scalar == null) return null;
            if (valueRank == ValueRanks.Scalar) return scalar;
            return valueRank > ValueRanks.OneDimension ? typeof(Matrix) : scalar.MakeArrayType();
        }

        /// <summary>The CLR type of a data type: a type registered in the factory, else that of its built-in type.</summary>
        public static Type GetSystemType(ExpandedNodeId dataTypeId, IEncodeableFactory factory)
        {
            return DataTypes.GetSystemType(dataTypeId, factory);
        }

        /// <summary>The built-in type of a data type, following its supertypes in the type table.</summary>
        public static BuiltInType GetBuiltInType(NodeId dataTypeId, ITypeTable typeTable)
        {
            NodeId typeId = dataTypeId;
            while (!NodeId.IsNull(typeId))
            {
                if (typeId.NamespaceIndex == 0 && typeId.IdType == IdType.Numeric)
                {
                    BuiltInType builtInType = DataTypes.GetBuiltInType(typeId);
                    if (builtInType >= BuiltInType.Boolean && builtInType <= BuiltInType.Enumeration) return builtInType;
                }
                if (typeTable == null) break;
                typeId = typeTable.FindSuperType(typeId);
            }
            return BuiltInType.Null;
        }

        /// <summary>The default value of a data type for a scalar; null for arrays and types without one.</summary>
        public static object GetDefaultValue(NodeId dataTypeId, int valueRank, ITypeTable typeTable)
        {
            if (valueRank != ValueRanks.Scalar) return null;
            return GetDefaultValue(GetBuiltInType(dataTypeId, typeTable));
        }

        public static object GetDefaultValue(BuiltInType builtInType)
        {
            switch (builtInType)
            {
                case BuiltInType.Boolean: return false;
                case BuiltInType.SByte: return (sbyte)0;
                case BuiltInType.Byte: return (byte)0;
                case BuiltInType.Int16: return (short)0;
                case BuiltInType.UInt16: return (ushort)0;
                case BuiltInType.Int32: case BuiltInType.Enumeration: return 0;
                case BuiltInType.UInt32: return 0u;
                case BuiltInType.Int64: return 0L;
                case BuiltInType.UInt64: return 0UL;
                case BuiltInType.Float: return 0f;
                case BuiltInType.Double: return 0d;
                case BuiltInType.DateTime: return DateTime.MinValue;
                case BuiltInType.Guid: return Guid.Empty;
                case BuiltInType.NodeId: return NodeId.Null;
                case BuiltInType.ExpandedNodeId: return ExpandedNodeId.Null;
                case BuiltInType.StatusCode: return new StatusCode(StatusCodes.Good);
                case BuiltInType.QualifiedName: return QualifiedName.Null;
                case BuiltInType.LocalizedText: return LocalizedText.Null;
                case BuiltInType.Variant: return Variant.Null;
            }
            return null;
        }

        public override string ToString()
        {
            return ValueRank == ValueRanks.Scalar ? BuiltInType.ToString() : BuiltInType + "[]";
        }
    }

    /// <summary>A multi-dimensional array: its elements in row-major order and the length of each dimension.</summary>
    public class Matrix
    {
        public Matrix(Array elements, BuiltInType builtInType, params int[] dimensions)
        {
            Elements = elements;
            Dimensions = dimensions ?? new[] { elements.Length };
            TypeInfo = new TypeInfo(builtInType, Dimensions.Length);
            if (Dimensions.Aggregate(1, (product, d) => product * d) != elements.Length)
            {
                throw new ArgumentException("The dimensions do not match the number of elements.", nameof(dimensions));
            }
        }

        public Array Elements { get; private set; }
        public int[] Dimensions { get; private set; }
        public TypeInfo TypeInfo { get; private set; }

        /// <summary>The elements as a CLR array of the matrix's rank.</summary>
        public Array ToArray()
        {
            Array array = Array.CreateInstance(Elements.GetType().GetElementType(), Dimensions);
            int[] index = new int[Dimensions.Length];
            for (int ii = 0; ii < Elements.Length; ii++)
            {
                int rest = ii;
                for (int dd = Dimensions.Length - 1; dd >= 0; dd--) { index[dd] = rest % Dimensions[dd]; rest /= Dimensions[dd]; }
                array.SetValue(Elements.GetValue(ii), index);
            }
            return array;
        }

        public override bool Equals(object obj)
        {
            Matrix other = obj as Matrix;
            return other != null && Dimensions.SequenceEqual(other.Dimensions) && Utils.IsEqual(Elements, other.Elements);
        }

        public override int GetHashCode() { return Elements.Length; }
    }

    /// <summary>A value of any built-in type, scalar, array or matrix.</summary>
    public struct Variant : IEquatable<Variant>
    {
        private object m_value;
        private TypeInfo m_typeInfo;

        public static readonly Variant Null = new Variant();

        public Variant(object value) : this(value, null) { }

        /// <summary>A value with a given type info; typed lists are stored as arrays.</summary>
        public Variant(object value, TypeInfo typeInfo)
        {
            if (value is IList list && !(value is Array) && value.GetType().IsGenericType)
            {
                Array array = Array.CreateInstance(value.GetType().GetGenericArguments()[0], list.Count);
                list.CopyTo(array, 0);
                value = array;
            }
            m_value = value;
            m_typeInfo = typeInfo ?? (value == null ? null : TypeInfo.Construct(value));
        }

        public object Value
        {
            get { return m_value; }
            set { this = new Variant(value); }
        }

        public TypeInfo TypeInfo { get { return m_typeInfo; } }

        public bool Equals(Variant other) { return Utils.IsEqual(m_value, other.m_value); }
        public override bool Equals(object obj) { return obj is Variant v ? Equals(v) : Utils.IsEqual(m_value, obj); }
        public override int GetHashCode() { return m_value == null ? 0 : m_value.GetHashCode(); }

        public override string ToString()
        {
            if (m_value is Array array && !(m_value is byte[]))
            {
                return "{" + string.Join("|", array.Cast<object>().Select(e => Convert.ToString(e, System.Globalization.CultureInfo.InvariantCulture))) + "}";
            }
            return m_value is byte[] bytes ? BitConverter.ToString(bytes).Replace("-", string.Empty) : Convert.ToString(m_value, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
        }
    }

    /// <summary>A value with its status and timestamps.</summary>
    public class DataValue
    {
        public DataValue() { }
        public DataValue(Variant value) { WrappedValue = value; }
        public DataValue(StatusCode statusCode) { StatusCode = statusCode; }
        public DataValue(Variant value, StatusCode statusCode) { WrappedValue = value; StatusCode = statusCode; }
        public DataValue(Variant value, StatusCode statusCode, DateTime sourceTimestamp) : this(value, statusCode) { SourceTimestamp = sourceTimestamp; }
        public DataValue(Variant value, StatusCode statusCode, DateTime sourceTimestamp, DateTime serverTimestamp)
            : this(value, statusCode, sourceTimestamp) { ServerTimestamp = serverTimestamp; }

        public Variant WrappedValue { get; set; }
        public object Value { get { return WrappedValue.Value; } set { WrappedValue = new Variant(value); } }
        public StatusCode StatusCode { get; set; }
        public DateTime SourceTimestamp { get; set; }
        public ushort SourcePicoseconds { get; set; }
        public DateTime ServerTimestamp { get; set; }
        public ushort ServerPicoseconds { get; set; }

        /// <summary>A shallow copy.</summary>
        public new object MemberwiseClone() { return base.MemberwiseClone(); }

        /// <summary>
        /// Picoseconds are not compared here, so two values differing only in SourcePicoseconds or
        /// ServerPicoseconds count as equal. The OPC UA stack's DataValue.Equals compares both
        /// picosecond fields too.
        /// </summary>
        public override bool Equals(object obj)
        {
            DataValue other = obj as DataValue;
            return other != null && WrappedValue.Equals(other.WrappedValue) && StatusCode == other.StatusCode
                && SourceTimestamp == other.SourceTimestamp && ServerTimestamp == other.ServerTimestamp;
        }

        public override int GetHashCode() { return WrappedValue.GetHashCode(); }
        public override string ToString() { return WrappedValue.ToString(); }
    }

    /// <summary>How an extension object's body is held.</summary>
    public enum ExtensionObjectEncoding { None = 0, Binary = 1, Xml = 2, EncodeableObject = 3, Json = 4 }

    /// <summary>A structure in a container: its type id and its body, decoded (IEncodeable) or encoded (bytes, XML, JSON text).</summary>
    public class ExtensionObject
    {
        public static readonly ExtensionObject Null = new ExtensionObject();

        public ExtensionObject() { TypeId = ExpandedNodeId.Null; }
        public ExtensionObject(ExpandedNodeId typeId) { TypeId = typeId ?? ExpandedNodeId.Null; }
        public ExtensionObject(ExpandedNodeId typeId, object body) : this(typeId) { Body = body; }

        /// <summary>A body whose type id is taken from the encodeable.</summary>
        public ExtensionObject(object body) : this(body is IEncodeable encodeable ? encodeable.TypeId : null, body) { }

        /// <summary>
        /// Unlike the OPC UA stack's ExtensionObject, this one has no Encoding property, so how the
        /// body is held can be told only from the runtime type of Body.
        /// </summary>
        public ExpandedNodeId TypeId { get; set; }
        public object Body { get; set; }

        public override bool Equals(object obj)
        {
            ExtensionObject other = obj as ExtensionObject;
            if (other == null || TypeId != other.TypeId) return false;
            if (Body is XmlElement xml) return other.Body is XmlElement otherXml && xml.OuterXml == otherXml.OuterXml;
            return Utils.IsEqual(Body, other.Body);
        }

        public override int GetHashCode() { return TypeId.GetHashCode(); }
        public override string ToString() { return Body != null ? Body.ToString() : string.Empty; }
    }
}
