// Stand-in for the OPC UA stack (Opc.Ua): the structures of the OPC UA services (Part 4) and of the
// information model (Part 3, Part 5, Part 11) that the client builds or reads, with their field names.
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace Opc.Ua
{
    /// <summary>
    /// Plain data classes that mirror the OPC UA service request and result structures and
    /// information-model types, with defaults set by property initializers. A few carry logic:
    /// Argument decodes its fields from an IDecoder, EndpointDescription derives binary-encoding
    /// support from its transport profile URI, and SecurityPolicies maps the six listed policy URIs
    /// to the text after '#'. UserIdentity wraps a single identity token and derives its token type
    /// and display name from that token's runtime class.
    /// </summary>
    public class ReferenceDescription
    {
        public NodeId ReferenceTypeId { get; set; } = global::Opc.Ua.NodeId.Null;
        public bool IsForward { get; set; }
        public ExpandedNodeId NodeId { get; set; } = ExpandedNodeId.Null;
        public QualifiedName BrowseName { get; set; } = QualifiedName.Null;
        public LocalizedText DisplayName { get; set; } = LocalizedText.Null;
        public NodeClass NodeClass { get; set; }
        public ExpandedNodeId TypeDefinition { get; set; } = ExpandedNodeId.Null;
        /// <summary>True when the reference was returned without the client's filter applied.</summary>
        public bool Unfiltered { get; set; }

        public override string ToString() { return DisplayName != null ? DisplayName.Text : string.Empty; }
    }

    [Flags]
    public enum BrowseResultMask : uint
    {
        None = 0, ReferenceTypeId = 1, IsForward = 2, NodeClass = 4, BrowseName = 8, DisplayName = 16, TypeDefinition = 32, All = 63
    }

    public class BrowseDescription
    {
        public NodeId NodeId { get; set; } = NodeId.Null;
        public BrowseDirection BrowseDirection { get; set; }
        public NodeId ReferenceTypeId { get; set; } = NodeId.Null;
        public bool IncludeSubtypes { get; set; }
        /// <summary>The node classes to return (a NodeClass bit mask); 0 returns all.</summary>
        public uint NodeClassMask { get; set; }
        public uint ResultMask { get; set; } = (uint)BrowseResultMask.All;
    }

    public class BrowseResult
    {
        public StatusCode StatusCode { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public ReferenceDescriptionCollection References { get; set; } = new ReferenceDescriptionCollection();
    }

    public class ReadValueId
    {
        public NodeId NodeId { get; set; } = NodeId.Null;
        public uint AttributeId { get; set; } = Attributes.Value;
        public string IndexRange { get; set; }
        public QualifiedName DataEncoding { get; set; } = QualifiedName.Null;
    }

    public class WriteValue
    {
        public NodeId NodeId { get; set; } = NodeId.Null;
        public uint AttributeId { get; set; } = Attributes.Value;
        public string IndexRange { get; set; }
        public DataValue Value { get; set; } = new DataValue();
    }

    /// <summary>A method argument's definition (DataType i=296), with the value the client gives it.</summary>
    [DataContract(Namespace = Namespaces.OpcUaXsd)]
    public class Argument : IEncodeable
    {
        public Argument() { }

        public Argument(string name, NodeId dataType, int valueRank, string description)
        {
            Name = name; DataType = dataType; ValueRank = valueRank; Description = new LocalizedText(description);
        }

        public string Name { get; set; }
        public NodeId DataType { get; set; } = NodeId.Null;
        public int ValueRank { get; set; } = ValueRanks.Scalar;
        public UInt32Collection ArrayDimensions { get; set; } = new UInt32Collection();
        public LocalizedText Description { get; set; } = LocalizedText.Null;
        /// <summary>The value of the argument for a call; not part of the encoding.</summary>
        public object Value { get; set; }

        public ExpandedNodeId TypeId { get { return DataTypeIds.Argument; } }
        public ExpandedNodeId BinaryEncodingId { get { return ObjectIds.Argument_Encoding_DefaultBinary; } }
        public ExpandedNodeId XmlEncodingId { get { return ObjectIds.Argument_Encoding_DefaultXml; } }

        public void Decode(IDecoder decoder)
        {
            decoder.PushNamespace(Namespaces.OpcUaXsd);
            Name = decoder.ReadString("Name");
            DataType = decoder.ReadNodeId("DataType");
            ValueRank = decoder.ReadInt32("ValueRank");
            ArrayDimensions = decoder.ReadUInt32Array("ArrayDimensions") ?? new UInt32Collection();
            Description = decoder.ReadLocalizedText("Description");
            decoder.PopNamespace();
        }

        public bool IsEqual(IEncodeable encodeable)
        {
            Argument other = encodeable as Argument;
            return other != null && Name == other.Name && DataType == other.DataType && ValueRank == other.ValueRank
                && Utils.IsEqual(ArrayDimensions, other.ArrayDimensions) && Description == other.Description;
        }
    }

    public class ApplicationDescription
    {
        public string ApplicationUri { get; set; }
        public string ProductUri { get; set; }
        public LocalizedText ApplicationName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public string GatewayServerUri { get; set; }
        public string DiscoveryProfileUri { get; set; }
        public StringCollection DiscoveryUrls { get; set; } = new StringCollection();

        /// <summary>True when every field equals the other description's.</summary>
        public bool IsEqual(ApplicationDescription other)
        {
            return other != null && ApplicationUri == other.ApplicationUri && ProductUri == other.ProductUri
                && ApplicationName == other.ApplicationName && ApplicationType == other.ApplicationType
                && GatewayServerUri == other.GatewayServerUri && DiscoveryProfileUri == other.DiscoveryProfileUri
                && Utils.IsEqual(DiscoveryUrls, other.DiscoveryUrls);
        }
    }

    public class UserTokenPolicy
    {
        public string PolicyId { get; set; }
        public UserTokenType TokenType { get; set; }
        public string IssuedTokenType { get; set; }
        public string IssuerEndpointUrl { get; set; }
        public string SecurityPolicyUri { get; set; }
    }

    /// <summary>The transport profiles of OPC UA Part 7.</summary>
    public static class Profiles
    {
        public const string UaTcpTransport = "http://opcfoundation.org/UA-Profile/Transport/uatcp-uasc-uabinary";
        public const string HttpsBinaryTransport = "http://opcfoundation.org/UA-Profile/Transport/https-uabinary";
        public const string HttpsXmlTransport = "http://opcfoundation.org/UA-Profile/Transport/https-uasoapxml";
    }

    public class EndpointDescription
    {
        public string EndpointUrl { get; set; }
        public ApplicationDescription Server { get; set; } = new ApplicationDescription();
        public byte[] ServerCertificate { get; set; }
        public MessageSecurityMode SecurityMode { get; set; }
        public string SecurityPolicyUri { get; set; }
        public UserTokenPolicyCollection UserIdentityTokens { get; set; } = new UserTokenPolicyCollection();
        public string TransportProfileUri { get; set; }
        public byte SecurityLevel { get; set; }
        /// <summary>The URL of a proxy the client connects through (not part of the encoding).</summary>
        public string ProxyUrl { get; set; }

        /// <summary>Whether the transport profile carries the binary encoding: only it, both it and XML (no profile), or only XML.</summary>
        public BinaryEncodingSupport EncodingSupport
        {
            get
            {
                if (string.IsNullOrEmpty(TransportProfileUri)) return BinaryEncodingSupport.Optional;
                return TransportProfileUri == Profiles.HttpsXmlTransport ? BinaryEncodingSupport.None : BinaryEncodingSupport.Required;
            }
        }
    }

    public class ServerOnNetwork
    {
        public uint RecordId { get; set; }
        public string ServerName { get; set; }
        public string DiscoveryUrl { get; set; }
        public StringCollection ServerCapabilities { get; set; } = new StringCollection();
    }

    public class CallMethodRequest
    {
        public NodeId ObjectId { get; set; } = NodeId.Null;
        public NodeId MethodId { get; set; } = NodeId.Null;
        public VariantCollection InputArguments { get; set; } = new VariantCollection();
    }

    public class CallMethodResult
    {
        public StatusCode StatusCode { get; set; }
        public StatusCodeCollection InputArgumentResults { get; set; } = new StatusCodeCollection();
        public VariantCollection OutputArguments { get; set; } = new VariantCollection();
    }

    /// <summary>The base of the filters a monitored item can have.</summary>
    public abstract class MonitoringFilter { }

    public class DataChangeFilter : MonitoringFilter
    {
        public DataChangeTrigger Trigger { get; set; } = DataChangeTrigger.StatusValue;
        /// <summary>A DeadbandType value.</summary>
        public uint DeadbandType { get; set; }
        public double DeadbandValue { get; set; }
    }

    public class EventFilter : MonitoringFilter
    {
        public SimpleAttributeOperandCollection SelectClauses { get; set; } = new SimpleAttributeOperandCollection();
        public ContentFilter WhereClause { get; set; } = new ContentFilter();
    }

    public abstract class FilterOperand { }

    /// <summary>Selects a field of an event by the browse path from its type definition.</summary>
    public class SimpleAttributeOperand : FilterOperand
    {
        public NodeId TypeDefinitionId { get; set; } = ObjectTypeIds.BaseEventType;
        public QualifiedNameCollection BrowsePath { get; set; } = new QualifiedNameCollection();
        public uint AttributeId { get; set; } = Attributes.Value;
    }

    public class LiteralOperand : FilterOperand
    {
        public Variant Value { get; set; }
    }

    public class ElementOperand : FilterOperand
    {
        public uint Index { get; set; }
    }

    public class ContentFilter
    {
        public ContentFilterElementCollection Elements { get; set; } = new ContentFilterElementCollection();
    }

    public class ContentFilterElement
    {
        public FilterOperator FilterOperator { get; set; }
        /// <summary>The operands (FilterOperand bodies).</summary>
        public ExtensionObjectCollection FilterOperands { get; set; } = new ExtensionObjectCollection();
    }

    public class MonitoredItemNotification
    {
        public uint ClientHandle { get; set; }
        public DataValue Value { get; set; }
    }

    public class EventFieldList
    {
        public uint ClientHandle { get; set; }
        public VariantCollection EventFields { get; set; } = new VariantCollection();
    }

    /// <summary>The base of the history read requests.</summary>
    public abstract class HistoryReadDetails { }

    public class ReadRawModifiedDetails : HistoryReadDetails
    {
        public bool IsReadModified { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public uint NumValuesPerNode { get; set; }
        public bool ReturnBounds { get; set; }
    }

    public class ReadProcessedDetails : HistoryReadDetails
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public double ProcessingInterval { get; set; }
        public NodeIdCollection AggregateType { get; set; } = new NodeIdCollection();
    }

    public class ReadAtTimeDetails : HistoryReadDetails
    {
        public DateTimeCollection ReqTimes { get; set; } = new DateTimeCollection();
        public bool UseSimpleBounds { get; set; }
    }

    public class HistoryReadValueId
    {
        public NodeId NodeId { get; set; } = NodeId.Null;
        public byte[] ContinuationPoint { get; set; }
    }

    public class HistoryReadResult
    {
        public StatusCode StatusCode { get; set; }
        public byte[] ContinuationPoint { get; set; }
        /// <summary>A HistoryData, HistoryModifiedData or HistoryEvent.</summary>
        public ExtensionObject HistoryData { get; set; } = ExtensionObject.Null;
    }

    public class HistoryData
    {
        public DataValueCollection DataValues { get; set; } = new DataValueCollection();
    }

    public class ModificationInfo
    {
        public DateTime ModificationTime { get; set; }
        public HistoryUpdateType UpdateType { get; set; }
        public string UserName { get; set; }
    }

    public class HistoryModifiedData : HistoryData
    {
        public ModificationInfoCollection ModificationInfos { get; set; } = new ModificationInfoCollection();
    }

    /// <summary>The base of the history update requests.</summary>
    public abstract class HistoryUpdateDetails
    {
        public NodeId NodeId { get; set; } = NodeId.Null;
    }

    public class UpdateDataDetails : HistoryUpdateDetails
    {
        public PerformUpdateType PerformInsertReplace { get; set; }
        public DataValueCollection UpdateValues { get; set; } = new DataValueCollection();
    }

    public class DeleteRawModifiedDetails : HistoryUpdateDetails
    {
        public bool IsDeleteModified { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }

    public class DeleteAtTimeDetails : HistoryUpdateDetails
    {
        public DateTimeCollection ReqTimes { get; set; } = new DateTimeCollection();
    }

    public class HistoryUpdateResult
    {
        public StatusCode StatusCode { get; set; }
        public StatusCodeCollection OperationResults { get; set; } = new StatusCodeCollection();
    }

    public class BuildInfo
    {
        public string ProductUri { get; set; }
        public string ManufacturerName { get; set; }
        public string ProductName { get; set; }
        public string SoftwareVersion { get; set; }
        public string BuildNumber { get; set; }
        public DateTime BuildDate { get; set; }
    }

    public class ServerStatusDataType
    {
        public DateTime StartTime { get; set; }
        public DateTime CurrentTime { get; set; }
        public ServerState State { get; set; }
        public BuildInfo BuildInfo { get; set; } = new BuildInfo();
        public uint SecondsTillShutdown { get; set; }
        public LocalizedText ShutdownReason { get; set; } = LocalizedText.Null;
    }

    public class RolePermissionType
    {
        public NodeId RoleId { get; set; } = NodeId.Null;
        /// <summary>A PermissionType bit mask.</summary>
        public uint Permissions { get; set; }
    }

    public class Range
    {
        public double Low { get; set; }
        public double High { get; set; }
    }

    public class EnumValueType
    {
        public long Value { get; set; }
        public LocalizedText DisplayName { get; set; } = LocalizedText.Null;
        public LocalizedText Description { get; set; } = LocalizedText.Null;
    }

    /// <summary>The base of a data type's definition (the DataTypeDefinition attribute).</summary>
    public abstract class DataTypeDefinition { }

    public class StructureField
    {
        public string Name { get; set; }
        public LocalizedText Description { get; set; } = LocalizedText.Null;
        public NodeId DataType { get; set; } = NodeId.Null;
        public int ValueRank { get; set; } = ValueRanks.Scalar;
        public UInt32Collection ArrayDimensions { get; set; } = new UInt32Collection();
        public uint MaxStringLength { get; set; }
        public bool IsOptional { get; set; }
    }

    public class StructureDefinition : DataTypeDefinition
    {
        public NodeId DefaultEncodingId { get; set; } = NodeId.Null;
        public NodeId BaseDataType { get; set; } = NodeId.Null;
        public StructureType StructureType { get; set; }
        public StructureFieldCollection Fields { get; set; } = new StructureFieldCollection();
    }

    public class EnumField : EnumValueType
    {
        public string Name { get; set; }
    }

    public class EnumDefinition : DataTypeDefinition
    {
        public EnumFieldCollection Fields { get; set; } = new EnumFieldCollection();
    }

    /// <summary>A node with its names, type and references.</summary>
    public class Node : INode, ILocalNode
    {
        public NodeId NodeId { get; set; } = NodeId.Null;
        public QualifiedName BrowseName { get; set; } = QualifiedName.Null;
        public LocalizedText DisplayName { get; set; } = LocalizedText.Null;
        public NodeId TypeDefinitionId { get; set; } = NodeId.Null;
        public ReferenceCollection References { get; } = new ReferenceCollection();

        public override string ToString() { return DisplayName != null ? DisplayName.Text : BrowseName.ToString(); }
    }

    public class ReferenceTypeNode : Node { }

    /// <summary>The security policies of OPC UA Part 7; the display name is the part of the URI after '#'.</summary>
    public static class SecurityPolicies
    {
        public const string BaseUri = "http://opcfoundation.org/UA/SecurityPolicy#";
        public const string None = BaseUri + "None";
        public const string Basic128Rsa15 = BaseUri + "Basic128Rsa15";
        public const string Basic256 = BaseUri + "Basic256";
        public const string Basic256Sha256 = BaseUri + "Basic256Sha256";
        public const string Aes128_Sha256_RsaOaep = BaseUri + "Aes128_Sha256_RsaOaep";
        public const string Aes256_Sha256_RsaPss = BaseUri + "Aes256_Sha256_RsaPss";

        private static readonly string[] s_uris = { None, Basic128Rsa15, Basic256, Basic256Sha256, Aes128_Sha256_RsaOaep, Aes256_Sha256_RsaPss };

        /// <summary>The display name of a known policy URI, or null.</summary>
        public static string GetDisplayName(string policyUri)
        {
            return Array.IndexOf(s_uris, policyUri) >= 0 ? policyUri.Substring(BaseUri.Length) : null;
        }
    }

    public class UserIdentityToken { }

    public class AnonymousIdentityToken : UserIdentityToken { }

    public class UserNameIdentityToken : UserIdentityToken
    {
        public string UserName { get; set; }
        public string DecryptedPassword { get; set; }
    }

    public class X509IdentityToken : UserIdentityToken
    {
        public X509Certificate2 Certificate { get; set; }
    }

    public class IssuedIdentityToken : UserIdentityToken { }

    /// <summary>The user a session is created for: anonymous, a user name and password, or a certificate.</summary>
    public class UserIdentity
    {
        private readonly UserIdentityToken m_token;

        public UserIdentity() : this(new AnonymousIdentityToken()) { }
        public UserIdentity(string username, string password) : this(new UserNameIdentityToken { UserName = username, DecryptedPassword = password }) { }
        public UserIdentity(X509Certificate2 certificate) : this(new X509IdentityToken { Certificate = certificate }) { }
        /// <summary>
        /// A null token becomes an anonymous token in this stub, whereas the real UserIdentity
        /// throws ArgumentNullException when given a null token.
        /// </summary>
        public UserIdentity(UserIdentityToken token) { m_token = token ?? new AnonymousIdentityToken(); }

        public UserTokenType TokenType
        {
            get
            {
                if (m_token is UserNameIdentityToken) return UserTokenType.UserName;
                if (m_token is X509IdentityToken) return UserTokenType.Certificate;
                return m_token is IssuedIdentityToken ? UserTokenType.IssuedToken : UserTokenType.Anonymous;
            }
        }

        public string DisplayName
        {
            get
            {
                if (m_token is UserNameIdentityToken user) return user.UserName;
                if (m_token is X509IdentityToken x509 && x509.Certificate != null) return x509.Certificate.Subject;
                return TokenType.ToString();
            }
        }

        public UserIdentityToken GetIdentityToken() { return m_token; }
    }
}
