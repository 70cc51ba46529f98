// Stand-in for the OPC UA stack (Opc.Ua): reads the OPC UA binary encoding (Part 6, 5.2). The private fields
// m_context and m_nestingLevel and the method ReadArrayLength are read by the client toolkit through reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Opc.Ua
{
    public class BinaryDecoder : DecoderBase
    {
        private BinaryReader m_reader;
        private ServiceMessageContext m_context;
        private uint m_nestingLevel;

        public BinaryDecoder(byte[] buffer, ServiceMessageContext context) : this(new MemoryStream(buffer, false), context) { }

        public BinaryDecoder(Stream stream, ServiceMessageContext context)
        {
            m_reader = new BinaryReader(stream, Encoding.UTF8);
            m_context = context;
        }

        public override ServiceMessageContext Context { get { return m_context; } }

        /// <summary>The binary encoding has no field names, so namespaces play no part.</summary>
        public override void PushNamespace(string namespaceUri) { }
        public override void PopNamespace() { }

        /// <summary>Reads an array's length: -1 for a null array.</summary>
        private int ReadArrayLength()
        {
            int length = Read(() => m_reader.ReadInt32());
            if (length < -1) throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Invalid array length {0}.", length);
            CheckArrayLength(length, m_context);
            return length;
        }

        private T Read<T>(Func<T> read)
        {
            try
            {
                return read();
            }
            catch (EndOfStreamException e)
            {
                throw new ServiceResultException(StatusCodes.BadDecodingError, "Unexpected end of stream.", e);
            }
        }

        private byte[] ReadBytes(int length)
        {
            byte[] bytes = m_reader.ReadBytes(length);
            if (bytes.Length != length) throw new ServiceResultException(StatusCodes.BadDecodingError, "Unexpected end of stream.");
            return bytes;
        }

        protected override object ReadValue(string fieldName, BuiltInType builtInType) { return Read(() => ReadBody(builtInType)); }

        private object ReadBody(BuiltInType builtInType)
        {
            switch (builtInType)
            {
                case BuiltInType.Boolean: return m_reader.ReadByte() != 0;
                case BuiltInType.SByte: return m_reader.ReadSByte();
                case BuiltInType.Byte: return m_reader.ReadByte();
                case BuiltInType.Int16: return m_reader.ReadInt16();
                case BuiltInType.UInt16: return m_reader.ReadUInt16();
                case BuiltInType.Int32: case BuiltInType.Enumeration: return m_reader.ReadInt32();
                case BuiltInType.UInt32: return m_reader.ReadUInt32();
                case BuiltInType.Int64: return m_reader.ReadInt64();
                case BuiltInType.UInt64: return m_reader.ReadUInt64();
                case BuiltInType.Float: return m_reader.ReadSingle();
                case BuiltInType.Double: return m_reader.ReadDouble();
                case BuiltInType.String:
                    byte[] text = ReadByteStringBody(m_context.MaxStringLength);
                    return text == null ? null : Encoding.UTF8.GetString(text);
                case BuiltInType.DateTime:
                    long fileTime = m_reader.ReadInt64();
                    if (fileTime <= 0) return DateTime.MinValue;
                    return fileTime >= DateTime.MaxValue.ToFileTimeUtc() ? DateTime.MaxValue : DateTime.FromFileTimeUtc(fileTime);
                case BuiltInType.Guid: return new Guid(ReadBytes(16));
                case BuiltInType.ByteString: return ReadByteStringBody(m_context.MaxByteStringLength);
                case BuiltInType.XmlElement:
                    byte[] xml = ReadByteStringBody(m_context.MaxByteStringLength);
                    if (xml == null || xml.Length == 0) return null;
                    XmlDocument document = new XmlDocument();
                    document.LoadXml(Encoding.UTF8.GetString(xml));
                    return document.DocumentElement;
                case BuiltInType.NodeId: return ReadNodeIdBody(m_reader.ReadByte());
                case BuiltInType.ExpandedNodeId:
                    byte mask = m_reader.ReadByte();
                    NodeId nodeId = ReadNodeIdBody((byte)(mask & 0x3F));
                    string uri = (mask & 0x80) != 0 ? (string)ReadBody(BuiltInType.String) : null;
                    uint server = (mask & 0x40) != 0 ? m_reader.ReadUInt32() : 0;
                    return new ExpandedNodeId(nodeId.Identifier, nodeId.NamespaceIndex, uri, server);
                case BuiltInType.StatusCode: return new StatusCode(m_reader.ReadUInt32());
                case BuiltInType.QualifiedName:
                    ushort namespaceIndex = m_reader.ReadUInt16();
                    return new QualifiedName((string)ReadBody(BuiltInType.String), namespaceIndex);
                case BuiltInType.LocalizedText:
                    byte fields = m_reader.ReadByte();
                    string locale = (fields & 0x01) != 0 ? (string)ReadBody(BuiltInType.String) : null;
                    return new LocalizedText(locale, (fields & 0x02) != 0 ? (string)ReadBody(BuiltInType.String) : null);
                case BuiltInType.ExtensionObject: return ReadExtensionObjectBody();
                case BuiltInType.DataValue: return ReadDataValueBody();
                case BuiltInType.Variant: return ReadVariantBody();
                case BuiltInType.DiagnosticInfo: return ReadDiagnosticInfoBody();
            }
            throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Cannot decode built-in type {0}.", builtInType);
        }

        private byte[] ReadByteStringBody(int maxLength)
        {
            int length = m_reader.ReadInt32();
            if (length < 0) return null;
            if (maxLength > 0 && length > maxLength)
            {
                throw ServiceResultException.Create(StatusCodes.BadEncodingLimitsExceeded, "Length {0} exceeds the limit of {1}.", length, maxLength);
            }
            return ReadBytes(length);
        }

        private NodeId ReadNodeIdBody(byte encoding)
        {
            switch (encoding)
            {
                case 0x00: return new NodeId((uint)m_reader.ReadByte());
                case 0x01: { byte ns = m_reader.ReadByte(); return new NodeId((uint)m_reader.ReadUInt16(), ns); }
                case 0x02: case 0x03: case 0x04: case 0x05: break;
                default: throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Invalid NodeId encoding 0x{0:X2}.", encoding);
            }
            ushort namespaceIndex = m_reader.ReadUInt16();
            switch (encoding)
            {
                case 0x02: return new NodeId(m_reader.ReadUInt32(), namespaceIndex);
                case 0x03: return new NodeId((string)ReadBody(BuiltInType.String), namespaceIndex);
                case 0x04: return new NodeId(new Guid(ReadBytes(16)), namespaceIndex);
                default: return new NodeId(ReadByteStringBody(0), namespaceIndex);
            }
        }

        /// <summary>A body of a type in the factory is decoded (its length checked); any other stays as bytes or XML.</summary>
        private ExtensionObject ReadExtensionObjectBody()
        {
            ExpandedNodeId typeId = ToAbsoluteId(ReadNodeIdBody(m_reader.ReadByte()), m_context);
            byte encoding = m_reader.ReadByte();
            if (encoding == 0x00) return new ExtensionObject(typeId);
            if (encoding == 0x02) return new ExtensionObject(typeId, ReadBody(BuiltInType.XmlElement));
            if (encoding != 0x01) throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Invalid ExtensionObject encoding {0}.", encoding);

            Type systemType = m_context.Factory.GetSystemType(typeId);
            if (systemType == null) return new ExtensionObject(typeId, ReadByteStringBody(m_context.MaxByteStringLength));

            int length = m_reader.ReadInt32();
            long start = m_reader.BaseStream.Position;
            IEncodeable encodeable = ReadEncodeable(null, systemType, typeId);
            long used = m_reader.BaseStream.Position - start;
            if (used > length) throw ServiceResultException.Create(StatusCodes.BadDecodingError, "The body of {0} is longer than its length {1}.", typeId, length);
            ReadBytes((int)(length - used));
            return new ExtensionObject(encodeable.TypeId, encodeable);
        }

        private DataValue ReadDataValueBody()
        {
            byte mask = m_reader.ReadByte();
            DataValue value = new DataValue();
            if ((mask & 0x01) != 0) value.WrappedValue = ReadVariantBody();
            if ((mask & 0x02) != 0) value.StatusCode = m_reader.ReadUInt32();
            if ((mask & 0x04) != 0) value.SourceTimestamp = (DateTime)ReadBody(BuiltInType.DateTime);
            if ((mask & 0x10) != 0) value.SourcePicoseconds = m_reader.ReadUInt16();
            if ((mask & 0x08) != 0) value.ServerTimestamp = (DateTime)ReadBody(BuiltInType.DateTime);
            if ((mask & 0x20) != 0) value.ServerPicoseconds = m_reader.ReadUInt16();
            return value;
        }

        private Variant ReadVariantBody()
        {
            CheckNestingLevel(m_nestingLevel, m_context);
            m_nestingLevel++;
            try
            {
                byte mask = m_reader.ReadByte();
                BuiltInType builtInType = (BuiltInType)(mask & 0x3F);
                if (builtInType > BuiltInType.DiagnosticInfo) throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Invalid Variant type {0}.", (int)builtInType);
                if (builtInType == BuiltInType.Null) return Variant.Null;
                if ((mask & 0x80) == 0) return new Variant(ReadBody(builtInType), new TypeInfo(builtInType, ValueRanks.Scalar));

                Array elements = ReadElements(ReadArrayLength(), builtInType, null, null);
                if ((mask & 0x40) == 0) return new Variant(elements, new TypeInfo(builtInType, ValueRanks.OneDimension));
                int[] dimensions = (int[])ReadElements(ReadArrayLength(), BuiltInType.Int32, null, null);
                return new Variant(new Matrix(elements, builtInType, dimensions));
            }
            finally
            {
                m_nestingLevel--;
            }
        }

        private DiagnosticInfo ReadDiagnosticInfoBody()
        {
            CheckNestingLevel(m_nestingLevel, m_context);
            m_nestingLevel++;
            try
            {
                byte mask = m_reader.ReadByte();
                DiagnosticInfo info = new DiagnosticInfo();
                if ((mask & 0x01) != 0) info.SymbolicId = m_reader.ReadInt32();
                if ((mask & 0x02) != 0) info.NamespaceUri = m_reader.ReadInt32();
                if ((mask & 0x08) != 0) info.Locale = m_reader.ReadInt32();
                if ((mask & 0x04) != 0) info.LocalizedText = m_reader.ReadInt32();
                if ((mask & 0x10) != 0) info.AdditionalInfo = (string)ReadBody(BuiltInType.String);
                if ((mask & 0x20) != 0) info.InnerStatusCode = m_reader.ReadUInt32();
                if ((mask & 0x40) != 0) info.InnerDiagnosticInfo = ReadDiagnosticInfoBody();
                return info;
            }
            finally
            {
                m_nestingLevel--;
            }
        }

        private Array ReadElements(int length, BuiltInType builtInType, Type systemType, ExpandedNodeId encodeableTypeId)
        {
            if (length < 0) return null;
            List<object> values = new List<object>(length);
            for (int ii = 0; ii < length; ii++)
            {
                if (systemType != null && typeof(IEncodeable).IsAssignableFrom(systemType)) values.Add(ReadEncodeable(null, systemType, encodeableTypeId));
                else if (systemType != null && systemType.IsEnum) values.Add(Enum.ToObject(systemType, m_reader.ReadInt32()));
                else values.Add(ReadBody(builtInType));
            }
            return ToTypedArray(values, builtInType, systemType);
        }

        public override Array ReadArray(string fieldName, int valueRank, BuiltInType builtInType, Type systemType = null, ExpandedNodeId encodeableTypeId = null)
        {
            return Read(() =>
            {
                if (valueRank == ValueRanks.OneDimension) return ReadElements(ReadArrayLength(), builtInType, systemType, encodeableTypeId);
                int[] dimensions = (int[])ReadElements(ReadArrayLength(), BuiltInType.Int32, null, null);
                if (dimensions == null) return null;
                int count = 1;
                foreach (int dimension in dimensions) count *= dimension;
                Array elements = ReadElements(count, builtInType, systemType, encodeableTypeId);
                return new Matrix(elements, builtInType, dimensions).ToArray();
            });
        }

        public override IEncodeable ReadEncodeable(string fieldName, Type systemType, ExpandedNodeId encodeableTypeId = null)
        {
            IEncodeable encodeable = CreateEncodeable(systemType, encodeableTypeId);
            CheckNestingLevel(m_nestingLevel, m_context);
            m_nestingLevel++;
            try
            {
                Read(() => { encodeable.Decode(this); return true; });
            }
            finally
            {
                m_nestingLevel--;
            }
            return encodeable;
        }
    }
}
