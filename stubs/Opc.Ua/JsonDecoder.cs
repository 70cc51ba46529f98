// Stand-in for the OPC UA stack (Opc.Ua): reads the reversible OPC UA JSON encoding (Part 6, 5.4), parsed with
// Newtonsoft.Json into objects (Dictionary<string, object>) and arrays (List<object>). The private fields
// m_context, m_nestingLevel and m_stack and the methods ReadArrayField, ReadVariantBody and ReadVariantArrayBody
// are used by the client toolkit through reflection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Newtonsoft.Json;

namespace Opc.Ua
{
    public class JsonDecoder : DecoderBase
    {
        private ServiceMessageContext m_context;
        private uint m_nestingLevel;
        private Stack<object> m_stack = new Stack<object>();

        /// <summary>A decoder over a JSON object whose members are the fields.</summary>
        public JsonDecoder(string json, ServiceMessageContext context)
        {
            m_context = context;
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                try
                {
                    reader.Read();
                    m_stack.Push(Parse(reader));
                }
                catch (JsonException e)
                {
                    throw new ServiceResultException(StatusCodes.BadDecodingError, e.Message, e);
                }
            }
        }

        private static object Parse(JsonTextReader reader)
        {
            if (reader.TokenType == JsonToken.StartObject)
            {
                Dictionary<string, object> fields = new Dictionary<string, object>();
                while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
                {
                    string name = (string)reader.Value;
                    reader.Read();
                    fields[name] = Parse(reader);
                }
                return fields;
            }
            if (reader.TokenType == JsonToken.StartArray)
            {
                List<object> items = new List<object>();
                while (reader.Read() && reader.TokenType != JsonToken.EndArray) items.Add(Parse(reader));
                return items;
            }
            return reader.Value;
        }

        public override ServiceMessageContext Context { get { return m_context; } }

        /// <summary>JSON field names are not qualified, so namespaces play no part.</summary>
        public override void PushNamespace(string namespaceUri) { }
        public override void PopNamespace() { }

        /// <summary>The value of a member of the current object, or with no name the current token itself; false when absent or null.</summary>
        public bool ReadField(string fieldName, out object token)
        {
            token = null;
            if (string.IsNullOrEmpty(fieldName))
            {
                token = m_stack.Peek();
            }
            else
            {
                Dictionary<string, object> fields = m_stack.Peek() as Dictionary<string, object>;
                if (fields == null || !fields.TryGetValue(fieldName, out token)) return false;
            }
            return token != null;
        }

        private bool ReadArrayField(string fieldName, out List<object> array)
        {
            object token;
            array = ReadField(fieldName, out token) ? token as List<object> : null;
            if (array != null) CheckArrayLength(array.Count, m_context);
            return array != null;
        }

        private Variant ReadVariantBody(string fieldName, BuiltInType builtInType)
        {
            return builtInType == BuiltInType.Null ? Variant.Null : new Variant(ReadValue(fieldName, builtInType), new TypeInfo(builtInType, ValueRanks.Scalar));
        }

        private Variant ReadVariantArrayBody(string fieldName, BuiltInType builtInType)
        {
            return new Variant(ReadArray(fieldName, ValueRanks.OneDimension, builtInType), new TypeInfo(builtInType, ValueRanks.OneDimension));
        }

        protected override object ReadValue(string fieldName, BuiltInType builtInType)
        {
            object token;
            if (!ReadField(fieldName, out token)) return TypeInfo.GetDefaultValue(builtInType);
            try
            {
                return ReadToken(token, builtInType);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is XmlException)
            {
                throw new ServiceResultException(StatusCodes.BadDecodingError, Utils.Format("Field '{0}' is not a valid {1}: {2}", fieldName, builtInType, e.Message), e);
            }
        }

        private object ReadToken(object token, BuiltInType builtInType)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            switch (builtInType)
            {
                case BuiltInType.Boolean: return Convert.ToBoolean(token, culture);
                case BuiltInType.SByte: return Convert.ToSByte(token, culture);
                case BuiltInType.Byte: return Convert.ToByte(token, culture);
                case BuiltInType.Int16: return Convert.ToInt16(token, culture);
                case BuiltInType.UInt16: return Convert.ToUInt16(token, culture);
                case BuiltInType.Int32: case BuiltInType.Enumeration: return Convert.ToInt32(token, culture);
                case BuiltInType.UInt32: return Convert.ToUInt32(token, culture);
                case BuiltInType.Int64: return Convert.ToInt64(token, culture);
                case BuiltInType.UInt64: return Convert.ToUInt64(token, culture);
                case BuiltInType.Float: return token is string f ? float.Parse(f, culture) : Convert.ToSingle(token, culture);
                case BuiltInType.Double: return token is string d ? double.Parse(d, culture) : Convert.ToDouble(token, culture);
                case BuiltInType.String: return Convert.ToString(token, culture);
                case BuiltInType.DateTime: return DateTime.Parse((string)token, culture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                case BuiltInType.Guid: return new Guid((string)token);
                case BuiltInType.ByteString: return Convert.FromBase64String((string)token);
                case BuiltInType.XmlElement:
                    XmlDocument document = new XmlDocument();
                    document.LoadXml((string)token);
                    return document.DocumentElement;
                case BuiltInType.StatusCode: return new StatusCode(Convert.ToUInt32(token, culture));
            }

            if (token is string text && (builtInType == BuiltInType.NodeId || builtInType == BuiltInType.ExpandedNodeId))
            {
                return builtInType == BuiltInType.NodeId ? (object)NodeId.Parse(text) : ExpandedNodeId.Parse(text);
            }

            m_stack.Push(token);
            try
            {
                switch (builtInType)
                {
                    case BuiltInType.NodeId: return ReadNodeIdObject(false);
                    case BuiltInType.ExpandedNodeId: return ReadNodeIdObject(true);
                    case BuiltInType.QualifiedName:
                        object uri;
                        ReadField("Uri", out uri);
                        return new QualifiedName(ReadString("Name"), (ushort)(uri is string ? m_context.NamespaceUris.GetIndex((string)uri) : Convert.ToInt32(uri ?? 0, culture)));
                    case BuiltInType.LocalizedText: return new LocalizedText(ReadString("Locale"), ReadString("Text"));
                    case BuiltInType.ExtensionObject: return ReadExtensionObjectObject();
                    case BuiltInType.Variant: return ReadVariantObject();
                    case BuiltInType.DataValue: return ReadDataValueFields("Status");
                    case BuiltInType.DiagnosticInfo:
                        CheckNestingLevel(m_nestingLevel, m_context);
                        return new DiagnosticInfo
                        {
                            SymbolicId = ReadOptionalIndex("SymbolicId"), NamespaceUri = ReadOptionalIndex("NamespaceUri"), Locale = ReadOptionalIndex("Locale"),
                            LocalizedText = ReadOptionalIndex("LocalizedText"), AdditionalInfo = ReadString("AdditionalInfo"),
                            InnerStatusCode = ReadStatusCode("InnerStatusCode"), InnerDiagnosticInfo = ReadDiagnosticInfo("InnerDiagnosticInfo")
                        };
                }
            }
            finally
            {
                m_stack.Pop();
            }
            throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Cannot decode built-in type {0}.", builtInType);
        }

        private int ReadOptionalIndex(string fieldName)
        {
            object token;
            return ReadField(fieldName, out token) ? ReadInt32(fieldName) : -1;
        }

        /// <summary>{"IdType": n, "Id": value, "Namespace": index or URI, "ServerUri": index}; IdType 0 (numeric) may be left out.</summary>
        private object ReadNodeIdObject(bool expanded)
        {
            IdType idType = (IdType)ReadInt32("IdType");
            object id;
            ReadField("Id", out id);
            object identifier = idType == IdType.Numeric ? Convert.ToUInt32(id ?? 0u, CultureInfo.InvariantCulture)
                : idType == IdType.String ? (object)(string)id
                : idType == IdType.Guid ? (object)new Guid((string)id) : Convert.FromBase64String((string)id);
            object ns;
            ReadField("Namespace", out ns);
            string uri = ns as string;
            ushort index = 0;
            if (uri != null && !expanded)
            {
                int found = m_context.NamespaceUris.GetIndex(uri);
                if (found < 0) throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Namespace '{0}' is not in the namespace table.", uri);
                index = (ushort)found;
            }
            else if (uri == null && ns != null)
            {
                index = Convert.ToUInt16(ns, CultureInfo.InvariantCulture);
            }
            if (!expanded) return new NodeId(identifier, index);
            return new ExpandedNodeId(identifier, index, uri, ReadUInt32("ServerUri"));
        }

        /// <summary>{"TypeId", "Encoding": 0 (JSON body), 1 (ByteString) or 2 (XML), "Body"}.</summary>
        private ExtensionObject ReadExtensionObjectObject()
        {
            ExpandedNodeId typeId = ToAbsoluteId(ReadExpandedNodeId("TypeId"), m_context);
            byte encoding = ReadByte("Encoding");
            if (encoding == 1) return new ExtensionObject(typeId, ReadByteString("Body"));
            if (encoding == 2) return new ExtensionObject(typeId, ReadXmlElement("Body"));
            Type systemType = m_context.Factory.GetSystemType(typeId);
            object body;
            if (systemType != null)
            {
                IEncodeable encodeable = ReadEncodeable("Body", systemType, typeId);
                return encodeable == null ? new ExtensionObject(typeId) : new ExtensionObject(encodeable.TypeId, encodeable);
            }
            return ReadField("Body", out body) ? new ExtensionObject(typeId, JsonConvert.SerializeObject(body)) : new ExtensionObject(typeId);
        }

        /// <summary>{"Type": built-in type id, "Body": value or array, "Dimensions": [...] for a matrix}.</summary>
        private Variant ReadVariantObject()
        {
            CheckNestingLevel(m_nestingLevel, m_context);
            m_nestingLevel++;
            try
            {
                BuiltInType builtInType = (BuiltInType)ReadByte("Type");
                if (builtInType > BuiltInType.DiagnosticInfo) throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Invalid Variant type {0}.", (int)builtInType);
                List<object> array;
                if (!ReadArrayField("Body", out array)) return ReadVariantBody("Body", builtInType);
                Variant value = ReadVariantArrayBody("Body", builtInType);
                Int32Collection dimensions = ReadInt32Array("Dimensions");
                return dimensions != null && dimensions.Count > 1 ? new Variant(new Matrix((Array)value.Value, builtInType, dimensions.ToArray())) : value;
            }
            finally
            {
                m_nestingLevel--;
            }
        }

        public override Array ReadArray(string fieldName, int valueRank, BuiltInType builtInType, Type systemType = null, ExpandedNodeId encodeableTypeId = null)
        {
            List<object> tokens;
            if (!ReadArrayField(fieldName, out tokens)) return null;
            bool isEncodeable = systemType != null && typeof(IEncodeable).IsAssignableFrom(systemType);
            List<object> values = new List<object>(tokens.Count);
            foreach (object token in tokens)
            {
                m_stack.Push(token);
                try
                {
                    if (isEncodeable) values.Add(ReadEncodeable(null, systemType, encodeableTypeId));
                    else if (systemType != null && systemType.IsEnum) values.Add(Enum.ToObject(systemType, ReadInt32(null)));
                    else values.Add(ReadValue(null, builtInType));
                }
                finally
                {
                    m_stack.Pop();
                }
            }
            return ToTypedArray(values, builtInType, systemType);
        }

        public override IEncodeable ReadEncodeable(string fieldName, Type systemType, ExpandedNodeId encodeableTypeId = null)
        {
            object token;
            if (!ReadField(fieldName, out token)) return null;
            IEncodeable encodeable = CreateEncodeable(systemType, encodeableTypeId);
            CheckNestingLevel(m_nestingLevel, m_context);
            m_nestingLevel++;
            m_stack.Push(token);
            try
            {
                encodeable.Decode(this);
            }
            finally
            {
                m_stack.Pop();
                m_nestingLevel--;
            }
            return encodeable;
        }
    }
}
