// Stand-in for the OPC UA stack (Opc.Ua): node ids, qualified names, localized texts, status codes and
// the namespace table, with the meaning and text forms that OPC UA Part 3/Part 6 give them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace Opc.Ua
{
    /// <summary>The built-in types of OPC UA Part 6, with their numeric ids.</summary>
    public enum BuiltInType
    {
        Null = 0, Boolean = 1, SByte = 2, Byte = 3, Int16 = 4, UInt16 = 5, Int32 = 6, UInt32 = 7, Int64 = 8, UInt64 = 9,
        Float = 10, Double = 11, String = 12, DateTime = 13, Guid = 14, ByteString = 15, XmlElement = 16, NodeId = 17,
        ExpandedNodeId = 18, StatusCode = 19, QualifiedName = 20, LocalizedText = 21, ExtensionObject = 22, DataValue = 23,
        Variant = 24, DiagnosticInfo = 25, Number = 26, Integer = 27, UInteger = 28, Enumeration = 29
    }

    /// <summary>The kinds of node identifier.</summary>
    public enum IdType { Numeric = 0, String = 1, Guid = 2, Opaque = 3 }

    /// <summary>A node id: a namespace index and a numeric, string, Guid or opaque identifier.</summary>
    public class NodeId : IEquatable<NodeId>
    {
        private ushort m_namespaceIndex;
        private IdType m_idType;
        private object m_identifier;

        public static readonly NodeId Null = new NodeId();

        public NodeId() : this(0u, 0) { }
        public NodeId(uint value) : this(value, 0) { }
        public NodeId(uint value, ushort namespaceIndex) { m_namespaceIndex = namespaceIndex; m_idType = IdType.Numeric; m_identifier = value; }
        public NodeId(string value, ushort namespaceIndex) { m_namespaceIndex = namespaceIndex; m_idType = IdType.String; m_identifier = value; }
        public NodeId(Guid value, ushort namespaceIndex = 0) { m_namespaceIndex = namespaceIndex; m_idType = IdType.Guid; m_identifier = value; }
        public NodeId(byte[] value, ushort namespaceIndex = 0) { m_namespaceIndex = namespaceIndex; m_idType = IdType.Opaque; m_identifier = value; }

        /// <summary>Parses the text form ("ns=1;i=5", "s=Name", ...).</summary>
        public NodeId(string text)
        {
            NodeId parsed = Parse(text);
            m_namespaceIndex = parsed.m_namespaceIndex; m_idType = parsed.m_idType; m_identifier = parsed.m_identifier;
        }

        /// <summary>An identifier of type uint, string, Guid or byte[] (other integers count as numeric).</summary>
        public NodeId(object value, ushort namespaceIndex)
        {
            m_namespaceIndex = namespaceIndex;
            if (value is string s) { m_idType = IdType.String; m_identifier = s; }
            else if (value is Guid g) { m_idType = IdType.Guid; m_identifier = g; }
            else if (value is byte[] b) { m_idType = IdType.Opaque; m_identifier = b; }
            else if (value == null) { m_idType = IdType.Numeric; m_identifier = 0u; }
            else { m_idType = IdType.Numeric; m_identifier = Convert.ToUInt32(value, CultureInfo.InvariantCulture); }
        }

        public ushort NamespaceIndex { get { return m_namespaceIndex; } }
        public IdType IdType { get { return m_idType; } }
        public object Identifier { get { return m_identifier; } }

        /// <summary>True when the identifier is empty and the namespace index is 0.</summary>
        public bool IsNullNodeId
        {
            get
            {
                if (m_namespaceIndex != 0) return false;
                switch (m_idType)
                {
                    case IdType.Numeric: return (uint)m_identifier == 0;
                    case IdType.String: return string.IsNullOrEmpty((string)m_identifier);
                    case IdType.Guid: return (Guid)m_identifier == Guid.Empty;
                    default: return m_identifier == null || ((byte[])m_identifier).Length == 0;
                }
            }
        }

        public static bool IsNull(NodeId nodeId) { return nodeId == null || nodeId.IsNullNodeId; }
        public static bool IsNull(ExpandedNodeId nodeId) { return nodeId == null || nodeId.IsNull; }

        public static NodeId Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return Null;
            ushort ns = 0;
            string rest = text;
            if (rest.StartsWith("ns=", StringComparison.Ordinal))
            {
                int semicolon = rest.IndexOf(';');
                if (semicolon < 0 || !ushort.TryParse(rest.Substring(3, semicolon - 3), NumberStyles.None, CultureInfo.InvariantCulture, out ns))
                {
                    throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, Utils.Format("Invalid NodeId '{0}'.", text));
                }
                rest = rest.Substring(semicolon + 1);
            }
            return ParseIdentifier(rest, ns, text);
        }

        internal static NodeId ParseIdentifier(string rest, ushort ns, string text)
        {
            if (rest.Length >= 2 && rest[1] == '=')
            {
                string value = rest.Substring(2);
                try
                {
                    switch (rest[0])
                    {
                        case 'i': return new NodeId(uint.Parse(value, NumberStyles.None, CultureInfo.InvariantCulture), ns);
                        case 's': return new NodeId(value, ns);
                        case 'g': return new NodeId(new Guid(value), ns);
                        case 'b': return new NodeId(Convert.FromBase64String(value), ns);
                    }
                }
                catch (FormatException) { }
                catch (OverflowException) { }
            }
            throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, Utils.Format("Invalid NodeId '{0}'.", text));
        }

        /// <summary>Creates a node id in the namespace with the given URI, adding the URI to the table if needed.</summary>
        public static NodeId Create(object identifier, string namespaceUri, NamespaceTable namespaceTable)
        {
            return new NodeId(identifier, namespaceTable.GetIndexOrAppend(namespaceUri));
        }

        /// <summary>Converts to an expanded node id that carries the namespace URI instead of the index.</summary>
        public static ExpandedNodeId ToExpandedNodeId(NodeId nodeId, NamespaceTable namespaceTable)
        {
            if (nodeId == null) return null;
            if (nodeId.NamespaceIndex == 0 || namespaceTable == null) return new ExpandedNodeId(nodeId);
            string uri = namespaceTable.GetString(nodeId.NamespaceIndex);
            if (uri == null) return ExpandedNodeId.Null;
            return new ExpandedNodeId(nodeId.Identifier, 0, uri, 0);
        }

        public static implicit operator NodeId(uint value) { return new NodeId(value); }

        public static bool operator ==(NodeId a, NodeId b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(NodeId a, NodeId b) { return !(a == b); }

        public bool Equals(NodeId other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (m_namespaceIndex != other.m_namespaceIndex || m_idType != other.m_idType) return false;
            if (m_idType == IdType.Opaque)
            {
                return ((byte[])m_identifier ?? new byte[0]).SequenceEqual((byte[])other.m_identifier ?? new byte[0]);
            }
            return Equals(m_identifier, other.m_identifier);
        }

        public override bool Equals(object obj)
        {
            if (obj is NodeId nodeId) return Equals(nodeId);
            if (obj is ExpandedNodeId expanded) return !expanded.IsAbsolute && Equals(expanded.InnerNodeId);
            if (obj is uint number) return Equals(new NodeId(number));
            return false;
        }

        public override int GetHashCode()
        {
            int hash = m_idType == IdType.Opaque
                ? ((byte[])m_identifier ?? new byte[0]).Aggregate(17, (h, b) => h * 31 + b)
                : (m_identifier ?? 0u).GetHashCode();
            return hash ^ (m_namespaceIndex << 16);
        }

        public override string ToString()
        {
            string prefix = m_namespaceIndex != 0 ? Utils.Format("ns={0};", m_namespaceIndex) : string.Empty;
            return prefix + FormatIdentifier(m_idType, m_identifier);
        }

        internal static string FormatIdentifier(IdType idType, object identifier)
        {
            switch (idType)
            {
                case IdType.Numeric: return Utils.Format("i={0}", identifier);
                case IdType.String: return "s=" + identifier;
                case IdType.Guid: return "g=" + identifier;
                default: return "b=" + Convert.ToBase64String((byte[])identifier ?? new byte[0]);
            }
        }
    }

    /// <summary>A node id that may name its namespace by URI and its server by index.</summary>
    public class ExpandedNodeId : IEquatable<ExpandedNodeId>
    {
        private NodeId m_nodeId;
        private string m_namespaceUri;
        private uint m_serverIndex;

        public static readonly ExpandedNodeId Null = new ExpandedNodeId(NodeId.Null);

        public ExpandedNodeId(NodeId nodeId) { m_nodeId = nodeId ?? NodeId.Null; }
        public ExpandedNodeId(uint value, ushort namespaceIndex) : this(new NodeId(value, namespaceIndex)) { }
        public ExpandedNodeId(uint value, string namespaceUri) : this(value, 0, namespaceUri, 0) { }

        public ExpandedNodeId(object identifier, ushort namespaceIndex, string namespaceUri, uint serverIndex)
        {
            m_nodeId = new NodeId(identifier, namespaceIndex);
            m_namespaceUri = string.IsNullOrEmpty(namespaceUri) ? null : namespaceUri;
            m_serverIndex = serverIndex;
        }

        public object Identifier { get { return m_nodeId.Identifier; } }
        public ushort NamespaceIndex { get { return m_nodeId.NamespaceIndex; } }
        public IdType IdType { get { return m_nodeId.IdType; } }
        public string NamespaceUri { get { return m_namespaceUri; } }
        public uint ServerIndex { get { return m_serverIndex; } }
        public bool IsAbsolute { get { return m_namespaceUri != null || m_serverIndex > 0; } }
        public bool IsNull { get { return m_namespaceUri == null && m_serverIndex == 0 && m_nodeId.IsNullNodeId; } }
        internal NodeId InnerNodeId { get { return m_nodeId; } }

        public static ExpandedNodeId Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return Null;
            uint server = 0;
            string uri = null;
            string rest = text;
            if (rest.StartsWith("svr=", StringComparison.Ordinal))
            {
                int semicolon = rest.IndexOf(';');
                if (semicolon < 0 || !uint.TryParse(rest.Substring(4, semicolon - 4), NumberStyles.None, CultureInfo.InvariantCulture, out server))
                {
                    throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, Utils.Format("Invalid ExpandedNodeId '{0}'.", text));
                }
                rest = rest.Substring(semicolon + 1);
            }
            if (rest.StartsWith("nsu=", StringComparison.Ordinal))
            {
                int semicolon = rest.IndexOf(';');
                if (semicolon < 0) throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, Utils.Format("Invalid ExpandedNodeId '{0}'.", text));
                uri = Uri.UnescapeDataString(rest.Substring(4, semicolon - 4));
                NodeId inner = NodeId.ParseIdentifier(rest.Substring(semicolon + 1), 0, text);
                return new ExpandedNodeId(inner.Identifier, 0, uri, server);
            }
            NodeId nodeId = NodeId.Parse(rest);
            return new ExpandedNodeId(nodeId.Identifier, nodeId.NamespaceIndex, null, server);
        }

        /// <summary>Converts to a node id, mapping the namespace URI to its index; null when the URI is not in the table or the node is on another server.</summary>
        public static NodeId ToNodeId(ExpandedNodeId nodeId, NamespaceTable namespaceTable)
        {
            if (nodeId == null) return null;
            if (nodeId.m_serverIndex > 0) return null;
            if (nodeId.m_namespaceUri == null) return nodeId.m_nodeId;
            int index = namespaceTable != null ? namespaceTable.GetIndex(nodeId.m_namespaceUri) : -1;
            if (index < 0) return null;
            return new NodeId(nodeId.Identifier, (ushort)index);
        }

        public static implicit operator ExpandedNodeId(NodeId nodeId) { return nodeId == null ? null : new ExpandedNodeId(nodeId); }
        public static explicit operator NodeId(ExpandedNodeId nodeId)
        {
            if (nodeId == null) return null;
            if (nodeId.IsAbsolute) throw new InvalidCastException("An absolute ExpandedNodeId cannot be cast to a NodeId.");
            return nodeId.m_nodeId;
        }

        public static bool operator ==(ExpandedNodeId a, ExpandedNodeId b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(ExpandedNodeId a, ExpandedNodeId b) { return !(a == b); }

        public bool Equals(ExpandedNodeId other)
        {
            return !ReferenceEquals(other, null) && m_serverIndex == other.m_serverIndex
                && m_namespaceUri == other.m_namespaceUri && m_nodeId.Equals(other.m_nodeId);
        }

        public override bool Equals(object obj)
        {
            if (obj is ExpandedNodeId expanded) return Equals(expanded);
            if (obj is NodeId nodeId) return !IsAbsolute && m_nodeId.Equals(nodeId);
            return false;
        }

        public override int GetHashCode() { return m_nodeId.GetHashCode() ^ (m_namespaceUri ?? string.Empty).GetHashCode(); }

        public override string ToString()
        {
            string text = m_serverIndex > 0 ? Utils.Format("svr={0};", m_serverIndex) : string.Empty;
            if (m_namespaceUri != null) return text + "nsu=" + m_namespaceUri.Replace("%", "%25").Replace(";", "%3B") + ";" + NodeId.FormatIdentifier(IdType, Identifier);
            return text + m_nodeId;
        }
    }

    /// <summary>A name qualified by a namespace index (browse names).</summary>
    public class QualifiedName : IEquatable<QualifiedName>
    {
        public static readonly QualifiedName Null = new QualifiedName();

        public QualifiedName() : this(null, 0) { }
        public QualifiedName(string name) : this(name, 0) { }
        public QualifiedName(string name, ushort namespaceIndex) { Name = name; NamespaceIndex = namespaceIndex; }

        public string Name { get; private set; }
        public ushort NamespaceIndex { get; private set; }

        public static bool IsNull(QualifiedName value) { return value == null || (value.NamespaceIndex == 0 && string.IsNullOrEmpty(value.Name)); }

        /// <summary>Parses "2:Name" (index, colon, name) or a plain name in namespace 0.</summary>
        public static QualifiedName Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return Null;
            int colon = text.IndexOf(':');
            ushort index;
            if (colon > 0 && ushort.TryParse(text.Substring(0, colon), NumberStyles.None, CultureInfo.InvariantCulture, out index))
            {
                return new QualifiedName(text.Substring(colon + 1), index);
            }
            return new QualifiedName(text);
        }

        public static implicit operator QualifiedName(string name) { return new QualifiedName(name); }
        public static bool operator ==(QualifiedName a, QualifiedName b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(QualifiedName a, QualifiedName b) { return !(a == b); }
        public bool Equals(QualifiedName other) { return !ReferenceEquals(other, null) && Name == other.Name && NamespaceIndex == other.NamespaceIndex; }
        public override bool Equals(object obj) { return Equals(obj as QualifiedName); }
        public override int GetHashCode() { return (Name ?? string.Empty).GetHashCode() ^ NamespaceIndex; }
        public override string ToString() { return NamespaceIndex > 0 ? Utils.Format("{0}:{1}", NamespaceIndex, Name) : Name ?? string.Empty; }
    }

    /// <summary>A text with its locale.</summary>
    [DataContract]
    public class LocalizedText : IEquatable<LocalizedText>
    {
        public static readonly LocalizedText Null = new LocalizedText(null, null);

        public LocalizedText(string text) : this(null, text) { }
        public LocalizedText(string locale, string text) { Locale = locale; Text = text; }

        [DataMember]
        public string Locale { get; private set; }
        [DataMember]
        public string Text { get; private set; }

        public static bool IsNullOrEmpty(LocalizedText value) { return value == null || string.IsNullOrEmpty(value.Text); }

        public static implicit operator LocalizedText(string text) { return new LocalizedText(text); }
        public static bool operator ==(LocalizedText a, LocalizedText b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(LocalizedText a, LocalizedText b) { return !(a == b); }
        public bool Equals(LocalizedText other) { return !ReferenceEquals(other, null) && Text == other.Text && Locale == other.Locale; }
        public override bool Equals(object obj) { return Equals(obj as LocalizedText); }
        public override int GetHashCode() { return (Text ?? string.Empty).GetHashCode(); }
        public override string ToString() { return Text ?? string.Empty; }
    }

    /// <summary>A 32-bit status code: severity in the top two bits, then the sub-code, then the info bits.</summary>
    public struct StatusCode : IEquatable<StatusCode>
    {
        public StatusCode(uint code) { Code = code; }

        public uint Code { get; set; }
        /// <summary>The severity and sub-code (the upper 16 bits).</summary>
        public uint CodeBits { get { return Code & 0xFFFF0000; } }
        /// <summary>The historian bits that say how a value was computed (OPC UA Part 11).</summary>
        public uint AggregateBits { get { return Code & 0x1F; } }

        public static bool IsGood(StatusCode code) { return (code.Code & 0xC0000000) == 0; }
        public static bool IsBad(StatusCode code) { return (code.Code & 0x80000000) != 0; }
        public static bool IsUncertain(StatusCode code) { return (code.Code & 0xC0000000) == 0x40000000; }
        public static bool IsNotGood(StatusCode code) { return !IsGood(code); }

        public static implicit operator StatusCode(uint code) { return new StatusCode(code); }
        public static bool operator ==(StatusCode a, StatusCode b) { return a.Code == b.Code; }
        public static bool operator !=(StatusCode a, StatusCode b) { return a.Code != b.Code; }
        public bool Equals(StatusCode other) { return Code == other.Code; }
        public override bool Equals(object obj) { return obj is StatusCode s ? Equals(s) : obj is uint u && Code == u; }
        public override int GetHashCode() { return Code.GetHashCode(); }

        public override string ToString()
        {
            string name = StatusCodes.GetBrowseName(CodeBits);
            return string.IsNullOrEmpty(name) ? Utils.Format("0x{0:X8}", Code) : name;
        }
    }

    /// <summary>Diagnostics for an operation's result.</summary>
    public class DiagnosticInfo
    {
        public int SymbolicId { get; set; } = -1;
        public int NamespaceUri { get; set; } = -1;
        public int Locale { get; set; } = -1;
        public int LocalizedText { get; set; } = -1;
        public string AdditionalInfo { get; set; }
        public StatusCode InnerStatusCode { get; set; }
        public DiagnosticInfo InnerDiagnosticInfo { get; set; }
    }

    /// <summary>The namespace URIs of a server; index 0 is always the OPC UA namespace.</summary>
    public class NamespaceTable
    {
        private readonly List<string> m_strings = new List<string>();

        public NamespaceTable() { m_strings.Add(Namespaces.OpcUa); }

        /// <summary>Replaces the table's contents (the first entry must be the OPC UA namespace).</summary>
        public void Update(IEnumerable<string> namespaceUris)
        {
            // The entries are copied in as given, with no check that the first one is the OPC UA
            // namespace; the OPC UA .NET stack's NamespaceTable.Update throws when it is not.
            lock (m_strings) { m_strings.Clear(); m_strings.AddRange(namespaceUris); }
        }

        public ushort Append(string value) { lock (m_strings) { m_strings.Add(value); return (ushort)(m_strings.Count - 1); } }

        public ushort GetIndexOrAppend(string value)
        {
            int index = GetIndex(value);
            return index >= 0 ? (ushort)index : Append(value);
        }

        public int GetIndex(string value) { lock (m_strings) return value == null ? -1 : m_strings.IndexOf(value); }
        public string GetString(uint index) { lock (m_strings) return index < m_strings.Count ? m_strings[(int)index] : null; }
        public string[] ToArray() { lock (m_strings) return m_strings.ToArray(); }
    }
}
