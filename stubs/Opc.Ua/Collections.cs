// Stand-in for the OPC UA stack (Opc.Ua): the typed lists of the built-in and service types.
using System;
using System.Collections.Generic;

namespace Opc.Ua
{
    /// <summary>
    /// Int32Collection here has only the parameterless constructor, and most other lists here lack
    /// a capacity constructor or an implicit conversion from an array, which the library's typed
    /// collections provide.
    /// </summary>
    public class Int32Collection : List<int> { }
    public class UInt32Collection : List<uint> { public UInt32Collection() { } public UInt32Collection(IEnumerable<uint> values) : base(values) { } public static implicit operator UInt32Collection(uint[] values) { return values == null ? null : new UInt32Collection(values); } }
    public class StringCollection : List<string> { public StringCollection() { } public StringCollection(IEnumerable<string> values) : base(values) { } }
    public class DateTimeCollection : List<DateTime> { }
    public class ByteStringCollection : List<byte[]> { }
    public class NodeIdCollection : List<NodeId> { }
    public class QualifiedNameCollection : List<QualifiedName> { public QualifiedNameCollection() { } public QualifiedNameCollection(IEnumerable<QualifiedName> values) : base(values) { } }
    public class StatusCodeCollection : List<StatusCode> { public StatusCodeCollection() { } public StatusCodeCollection(IEnumerable<StatusCode> values) : base(values) { } }
    public class DiagnosticInfoCollection : List<DiagnosticInfo> { }
    public class VariantCollection : List<Variant> { public VariantCollection() { } public VariantCollection(IEnumerable<Variant> values) : base(values) { } }
    public class DataValueCollection : List<DataValue> { public DataValueCollection() { } public DataValueCollection(IEnumerable<DataValue> values) : base(values) { } }
    public class ExtensionObjectCollection : List<ExtensionObject> { }
    public class ReferenceDescriptionCollection : List<ReferenceDescription> { public ReferenceDescriptionCollection() { } public ReferenceDescriptionCollection(IEnumerable<ReferenceDescription> values) : base(values) { } }
    public class BrowseDescriptionCollection : List<BrowseDescription> { }
    /// <summary>
    /// This list, and the WriteValue, ApplicationDescription, CallMethodResult, HistoryReadResult
    /// and HistoryUpdateResult lists in this stub, can only be built from a sequence because they
    /// have no parameterless constructor, unlike the library's.
    /// </summary>
    public class BrowseResultCollection : List<BrowseResult> { public BrowseResultCollection(IEnumerable<BrowseResult> values) : base(values) { } }
    public class ReadValueIdCollection : List<ReadValueId> { public ReadValueIdCollection() { } public ReadValueIdCollection(IEnumerable<ReadValueId> values) : base(values) { } }
    public class WriteValueCollection : List<WriteValue> { public WriteValueCollection(IEnumerable<WriteValue> values) : base(values) { } }
    public class EndpointDescriptionCollection : List<EndpointDescription> { public EndpointDescriptionCollection() { } public EndpointDescriptionCollection(IEnumerable<EndpointDescription> values) : base(values) { } }
    public class ApplicationDescriptionCollection : List<ApplicationDescription> { public ApplicationDescriptionCollection(IEnumerable<ApplicationDescription> values) : base(values) { } }
    public class UserTokenPolicyCollection : List<UserTokenPolicy> { public UserTokenPolicyCollection() { } public UserTokenPolicyCollection(IEnumerable<UserTokenPolicy> values) : base(values) { } }
    public class ServerOnNetworkCollection : List<ServerOnNetwork> { public ServerOnNetworkCollection() { } public ServerOnNetworkCollection(IEnumerable<ServerOnNetwork> values) : base(values) { } }
    public class CallMethodRequestCollection : List<CallMethodRequest> { }
    public class CallMethodResultCollection : List<CallMethodResult> { public CallMethodResultCollection(IEnumerable<CallMethodResult> values) : base(values) { } }
    public class HistoryReadValueIdCollection : List<HistoryReadValueId> { }
    public class HistoryReadResultCollection : List<HistoryReadResult> { public HistoryReadResultCollection(IEnumerable<HistoryReadResult> values) : base(values) { } }
    public class HistoryUpdateResultCollection : List<HistoryUpdateResult> { public HistoryUpdateResultCollection(IEnumerable<HistoryUpdateResult> values) : base(values) { } }
    public class ModificationInfoCollection : List<ModificationInfo> { public ModificationInfoCollection() { } public ModificationInfoCollection(IEnumerable<ModificationInfo> values) : base(values) { } }
    public class SimpleAttributeOperandCollection : List<SimpleAttributeOperand> { }
    public class ContentFilterElementCollection : List<ContentFilterElement> { }
    public class RolePermissionTypeCollection : List<RolePermissionType> { }
    public class StructureFieldCollection : List<StructureField> { public StructureFieldCollection() { } public StructureFieldCollection(IEnumerable<StructureField> values) : base(values) { } }
    public class EnumFieldCollection : List<EnumField> { public EnumFieldCollection() { } public EnumFieldCollection(IEnumerable<EnumField> values) : base(values) { } }
}
