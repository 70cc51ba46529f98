// Stand-in for the OPC UA stack (Opc.Ua): reads the OPC UA XML encoding (Part 6, 5.3). The private fields
// m_reader, m_context, m_namespaces and m_nestingLevel and the methods BeginField, EndField and MoveToElement
// are used by the client toolkit through reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace Opc.Ua
{
    public class XmlDecoder : DecoderBase
    {
        private XmlReader m_reader;
        private ServiceMessageContext m_context;
        private Stack<string> m_namespaces = new Stack<string>();
        private uint m_nestingLevel;

        /// <summary>A decoder positioned inside the element: its children are the fields, in the element's namespace.</summary>
        public XmlDecoder(XmlElement element, ServiceMessageContext context)
        {
            m_context = context;
            m_reader = XmlReader.Create(new StringReader(element.OuterXml), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit });
            m_reader.MoveToContent();
            m_namespaces.Push(m_reader.NamespaceURI);
            if (m_reader.IsEmptyElement) m_reader.Read(); else m_reader.ReadStartElement();
        }

        public override ServiceMessageContext Context { get { return m_context; } }
        public override void PushNamespace(string namespaceUri) { m_namespaces.Push(namespaceUri); }
        public override void PopNamespace() { m_namespaces.Pop(); }

        private bool BeginField(string fieldName, bool isOptional)
        {
            bool isNil;
            return BeginField(fieldName, isOptional, out isNil);
        }

        /// <summary>
        /// Enters the field's element when the reader is on it (in the current namespace). An empty element
        /// is passed over and gives false, as does a missing optional field; a missing required one fails.
        /// </summary>
        private bool BeginField(string fieldName, bool isOptional, out bool isNil)
        {
            isNil = false;
            if (fieldName == null) return true;
            if (m_reader.MoveToContent() == XmlNodeType.Element && m_reader.LocalName == fieldName && m_reader.NamespaceURI == m_namespaces.Peek())
            {
                isNil = m_reader.GetAttribute("nil", XmlSchema.InstanceNamespace) == "true";
                if (m_reader.IsEmptyElement)
                {
                    m_reader.Read();
                    return false;
                }
                m_reader.ReadStartElement();
                return true;
            }
            if (!isOptional) throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Field '{0}' is missing.", fieldName);
            return false;
        }

        private void EndField(string fieldName)
        {
            if (fieldName == null) return;
            if (m_reader.MoveToContent() != XmlNodeType.EndElement || m_reader.LocalName != fieldName || m_reader.NamespaceURI != m_namespaces.Peek())
            {
                throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Expected the end of field '{0}', found '{1}'.", fieldName, m_reader.LocalName);
            }
            m_reader.ReadEndElement();
        }

        /// <summary>Moves to the next element; true when it has the given name in the current namespace.</summary>
        private bool MoveToElement(string elementName)
        {
            while (m_reader.MoveToContent() != XmlNodeType.Element)
            {
                if (m_reader.NodeType == XmlNodeType.EndElement || m_reader.EOF) return false;
                m_reader.Read();
            }
            return elementName == null || (m_reader.LocalName == elementName && m_reader.NamespaceURI == m_namespaces.Peek());
        }

        protected override object ReadValue(string fieldName, BuiltInType builtInType)
        {
            bool present = fieldName != null && MoveToElement(fieldName);
            bool isNil;
            if (!BeginField(fieldName, true, out isNil))
            {
                if (present && !isNil && builtInType == BuiltInType.String) return string.Empty;
                return present && !isNil && builtInType == BuiltInType.ByteString ? new byte[0] : TypeInfo.GetDefaultValue(builtInType);
            }
            object value = ReadContents(builtInType);
            EndField(fieldName);
            return value;
        }

        /// <summary>Reads the contents of the current field's element as a value of the built-in type.</summary>
        private object ReadContents(BuiltInType builtInType)
        {
            switch (builtInType)
            {
                case BuiltInType.Boolean: return XmlConvert.ToBoolean(ReadText());
                case BuiltInType.SByte: return XmlConvert.ToSByte(ReadText());
                case BuiltInType.Byte: return XmlConvert.ToByte(ReadText());
                case BuiltInType.Int16: return XmlConvert.ToInt16(ReadText());
                case BuiltInType.UInt16: return XmlConvert.ToUInt16(ReadText());
                case BuiltInType.Int32: case BuiltInType.Enumeration: return XmlConvert.ToInt32(ReadText());
                case BuiltInType.UInt32: return XmlConvert.ToUInt32(ReadText());
                case BuiltInType.Int64: return XmlConvert.ToInt64(ReadText());
                case BuiltInType.UInt64: return XmlConvert.ToUInt64(ReadText());
                case BuiltInType.Float: return XmlConvert.ToSingle(ReadText());
                case BuiltInType.Double: return XmlConvert.ToDouble(ReadText());
                case BuiltInType.String: return m_reader.ReadContentAsString();
                case BuiltInType.DateTime: return XmlConvert.ToDateTime(ReadText(), XmlDateTimeSerializationMode.Utc);
                case BuiltInType.ByteString: return Convert.FromBase64String(ReadText());
                case BuiltInType.XmlElement:
                    if (!MoveToElement(null)) return null;
                    XmlDocument document = new XmlDocument();
                    document.LoadXml(m_reader.ReadOuterXml());
                    return document.DocumentElement;
                case BuiltInType.Variant: return ReadVariantBody();
            }

            PushNamespace(Namespaces.OpcUaXsd);
            try
            {
                switch (builtInType)
                {
                    // A Guid field decodes to System.Guid here, whereas the OPC UA stack's
                    // decoders give their Uuid type for the Guid built-in type.
                    case BuiltInType.Guid: return new Guid(ReadString("String"));
                    case BuiltInType.NodeId: return NodeId.Parse(ReadString("Identifier"));
                    case BuiltInType.ExpandedNodeId: return ExpandedNodeId.Parse(ReadString("Identifier"));
                    case BuiltInType.StatusCode: return new StatusCode(ReadUInt32("Code"));
                    case BuiltInType.QualifiedName:
                        ushort namespaceIndex = ReadUInt16("NamespaceIndex");
                        return new QualifiedName(ReadString("Name"), namespaceIndex);
                    case BuiltInType.LocalizedText:
                        string locale = ReadString("Locale");
                        return new LocalizedText(locale, ReadString("Text"));
                    case BuiltInType.ExtensionObject: return ReadExtensionObjectBody();
                    case BuiltInType.DataValue: return ReadDataValueFields("StatusCode");
                    case BuiltInType.DiagnosticInfo:
                        return new DiagnosticInfo
                        {
                            SymbolicId = ReadInt32("SymbolicId"), NamespaceUri = ReadInt32("NamespaceUri"), Locale = ReadInt32("Locale"),
                            LocalizedText = ReadInt32("LocalizedText"), AdditionalInfo = ReadString("AdditionalInfo"),
                            InnerStatusCode = ReadStatusCode("InnerStatusCode"), InnerDiagnosticInfo = ReadDiagnosticInfo("InnerDiagnosticInfo")
                        };
                }
            }
            finally
            {
                PopNamespace();
            }
            throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Cannot decode built-in type {0}.", builtInType);
        }

        private string ReadText()
        {
            try
            {
                return m_reader.ReadContentAsString().Trim();
            }
            catch (XmlException e)
            {
                throw new ServiceResultException(StatusCodes.BadDecodingError, e.Message, e);
            }
        }

        /// <summary>A body of a type in the factory is decoded; a ByteString body stays bytes, any other XML.</summary>
        private ExtensionObject ReadExtensionObjectBody()
        {
            ExpandedNodeId typeId = ToAbsoluteId(ReadNodeId("TypeId"), m_context);
            if (!BeginField("Body", true)) return new ExtensionObject(typeId);

            object body;
            MoveToElement(null);
            Type systemType = m_context.Factory.GetSystemType(typeId);
            if (m_reader.LocalName == "ByteString" && m_reader.NamespaceURI == Namespaces.OpcUaXsd)
            {
                body = ReadByteString("ByteString");
            }
            else if (systemType != null)
            {
                PushNamespace(m_reader.NamespaceURI);
                body = ReadEncodeable(m_reader.LocalName, systemType, typeId);
                PopNamespace();
            }
            else
            {
                body = ReadContents(BuiltInType.XmlElement);
            }
            EndField("Body");
            return body is IEncodeable encodeable ? new ExtensionObject(encodeable.TypeId, body) : new ExtensionObject(typeId, body);
        }

        /// <summary>Reads a Variant field's contents: its Value element, which holds the typed value.</summary>
        private Variant ReadVariantBody()
        {
            CheckNestingLevel(m_nestingLevel, m_context);
            m_nestingLevel++;
            PushNamespace(Namespaces.OpcUaXsd);
            try
            {
                if (!BeginField("Value", true)) return Variant.Null;
                TypeInfo typeInfo;
                object value = ReadVariantContents(out typeInfo);
                EndField("Value");
                return new Variant(value, typeInfo);
            }
            finally
            {
                PopNamespace();
                m_nestingLevel--;
            }
        }

        /// <summary>Reads the typed element of a Variant: a scalar named by its type, ListOf{type} or a Matrix.</summary>
        public object ReadVariantContents(out TypeInfo typeInfo)
        {
            typeInfo = TypeInfo.Unknown;
            if (!MoveToElement(null)) return null;
            string name = m_reader.LocalName;
            bool isList = name.StartsWith("ListOf", StringComparison.Ordinal);
            BuiltInType builtInType;
            PushNamespace(Namespaces.OpcUaXsd);
            try
            {
                if (name == "Matrix")
                {
                    Matrix matrix = null;
                    if (BeginField(name, true))
                    {
                        matrix = ReadMatrixContents();
                        EndField(name);
                    }
                    if (matrix != null) typeInfo = matrix.TypeInfo;
                    return matrix;
                }
                if (!Enum.TryParse(isList ? name.Substring("ListOf".Length) : name, out builtInType) || builtInType > BuiltInType.DiagnosticInfo)
                {
                    throw ServiceResultException.Create(StatusCodes.BadDecodingError, "'{0}' is not a Variant type.", name);
                }
                typeInfo = new TypeInfo(builtInType, isList ? ValueRanks.OneDimension : ValueRanks.Scalar);
                return isList ? ReadArray(name, ValueRanks.OneDimension, builtInType) : ReadValue(name, builtInType);
            }
            finally
            {
                PopNamespace();
            }
        }

        /// <summary>Reads a matrix's Dimensions and Elements (elements named by their type).</summary>
        private Matrix ReadMatrixContents()
        {
            Int32Collection dimensions = ReadInt32Array("Dimensions");
            if (!MoveToElement("Elements") || !BeginField("Elements", true)) return null;
            BuiltInType builtInType;
            if (!MoveToElement(null) || !Enum.TryParse(m_reader.LocalName, out builtInType))
            {
                throw new ServiceResultException(StatusCodes.BadDecodingError, "A Matrix has no elements.");
            }
            List<object> values = new List<object>();
            while (MoveToElement(builtInType.ToString())) values.Add(ReadValue(builtInType.ToString(), builtInType));
            EndField("Elements");
            return new Matrix(ToTypedArray(values, builtInType, null), builtInType, dimensions.ToArray());
        }

        public override Array ReadArray(string fieldName, int valueRank, BuiltInType builtInType, Type systemType = null, ExpandedNodeId encodeableTypeId = null)
        {
            bool isEncodeable = systemType != null && typeof(IEncodeable).IsAssignableFrom(systemType);
            Type elementType = systemType ?? TypeInfo.GetSystemType(builtInType, ValueRanks.Scalar) ?? typeof(object);
            bool isNil;
            if (!BeginField(fieldName, true, out isNil)) return isNil ? null : Array.CreateInstance(elementType, 0);
            if (valueRank > ValueRanks.OneDimension)
            {
                Matrix matrix = ReadMatrixContents();
                EndField(fieldName);
                return matrix != null ? matrix.ToArray() : null;
            }

            XmlQualifiedName elementName = isEncodeable ? EncodeableFactory.GetXmlName(systemType) : new XmlQualifiedName(builtInType.ToString(), Namespaces.OpcUaXsd);
            List<object> values = new List<object>();
            PushNamespace(elementName.Namespace);
            while (MoveToElement(elementName.Name))
            {
                values.Add(isEncodeable ? ReadEncodeable(elementName.Name, systemType, encodeableTypeId) : ReadValue(elementName.Name, builtInType));
                CheckArrayLength(values.Count, m_context);
            }
            PopNamespace();
            EndField(fieldName);
            return ToTypedArray(values, builtInType, systemType);
        }

        /// <summary>Decodes the field's element with the type's Decode, in the type's XML namespace; unread fields are passed over.</summary>
        public override IEncodeable ReadEncodeable(string fieldName, Type systemType, ExpandedNodeId encodeableTypeId = null)
        {
            IEncodeable encodeable = CreateEncodeable(systemType, encodeableTypeId);
            CheckNestingLevel(m_nestingLevel, m_context);
            m_nestingLevel++;
            try
            {
                if (BeginField(fieldName, true))
                {
                    PushNamespace(EncodeableFactory.GetXmlName(systemType).Namespace);
                    encodeable.Decode(this);
                    PopNamespace();
                    while (fieldName != null && MoveToElement(null)) m_reader.Skip();
                    EndField(fieldName);
                }
            }
            finally
            {
                m_nestingLevel--;
            }
            return encodeable;
        }
    }
}
