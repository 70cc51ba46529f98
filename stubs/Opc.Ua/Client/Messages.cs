// Stand-in for the OPC UA stack (Opc.Ua): the service structures that pass between the client session and the
// in-process server (request and response headers, notifications) and the client's node model.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua
{
    public class RequestHeader
    {
        public NodeId AuthenticationToken { get; set; }
        public DateTime Timestamp { get; set; }
        public uint RequestHandle { get; set; }
        public uint TimeoutHint { get; set; }
    }

    public class ResponseHeader
    {
        public DateTime Timestamp { get; set; }
        public uint RequestHandle { get; set; }
        public StatusCode ServiceResult { get; set; }
    }

    public class ViewDescription
    {
        public NodeId ViewId { get; set; } = NodeId.Null;
        public DateTime Timestamp { get; set; }
        public uint ViewVersion { get; set; }
    }

    public class MonitoredItemNotificationCollection : List<MonitoredItemNotification> { public MonitoredItemNotificationCollection() { } public MonitoredItemNotificationCollection(IEnumerable<MonitoredItemNotification> values) : base(values) { } }
    public class EventFieldListCollection : List<EventFieldList> { public EventFieldListCollection() { } public EventFieldListCollection(IEnumerable<EventFieldList> values) : base(values) { } }

    /// <summary>The structure for history updates of structured values (annotations).</summary>
    public class UpdateStructureDataDetails : UpdateDataDetails { }

    public class DataChangeNotification
    {
        public MonitoredItemNotificationCollection MonitoredItems { get; set; } = new MonitoredItemNotificationCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; } = new DiagnosticInfoCollection();
    }

    public class EventNotificationList
    {
        public EventFieldListCollection Events { get; set; } = new EventFieldListCollection();
    }

    /// <summary>A publish response's message: data changes and events in NotificationData; none for a keep-alive.</summary>
    public class NotificationMessage
    {
        public uint SequenceNumber { get; set; }
        public DateTime PublishTime { get; set; }
        public ExtensionObjectCollection NotificationData { get; set; } = new ExtensionObjectCollection();

        public IList<MonitoredItemNotification> GetDataChanges()
        {
            return NotificationData.Select(e => e.Body).OfType<DataChangeNotification>().SelectMany(n => n.MonitoredItems).ToList();
        }

        public IList<EventFieldList> GetEvents()
        {
            return NotificationData.Select(e => e.Body).OfType<EventNotificationList>().SelectMany(n => n.Events).ToList();
        }
    }

    /// <summary>A node as the client knows it: INode for any node, ILocalNode with the references read.</summary>
    public interface INode
    {
        ExpandedNodeId NodeId { get; }
        NodeClass NodeClass { get; }
        QualifiedName BrowseName { get; }
        LocalizedText DisplayName { get; }
        ExpandedNodeId TypeDefinitionId { get; }
    }

    public interface ILocalNode : INode
    {
        new NodeId NodeId { get; }
        new NodeId TypeDefinitionId { get; }
        ReferenceCollection References { get; }
    }

    public class ReferenceNode : IReference
    {
        public ReferenceNode(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId) { ReferenceTypeId = referenceTypeId; IsInverse = isInverse; TargetId = targetId; }
        public NodeId ReferenceTypeId { get; private set; }
        public bool IsInverse { get; private set; }
        public ExpandedNodeId TargetId { get; private set; }
    }

    /// <summary>The references of a node; Find takes subtypes of the reference type from a type table.</summary>
    public class ReferenceCollection : List<IReference>
    {
        public IList<IReference> Find(NodeId referenceTypeId, bool isInverse, bool includeSubtypes, ITypeTable typeTree)
        {
            return this.Where(r => r.IsInverse == isInverse && (r.ReferenceTypeId == referenceTypeId
                || includeSubtypes && typeTree != null && TypeTables.IsTypeOf(typeTree, r.ReferenceTypeId, referenceTypeId))).ToList();
        }
    }

    internal static class TypeTables
    {
        internal static bool IsTypeOf(ITypeTable table, NodeId subTypeId, NodeId superTypeId)
        {
            for (NodeId id = subTypeId; !NodeId.IsNull(id); id = table.FindSuperType(id))
            {
                if (id == superTypeId) return true;
            }
            return false;
        }
    }

    public class ObjectNode : Node { public ObjectNode() { NodeClass = NodeClass.Object; } public byte EventNotifier { get; set; } }
    public class MethodNode : Node { public MethodNode() { NodeClass = NodeClass.Method; } public bool Executable { get; set; } public bool UserExecutable { get; set; } }
    public class ObjectTypeNode : Node { public ObjectTypeNode() { NodeClass = NodeClass.ObjectType; } public bool IsAbstract { get; set; } }
    public class DataTypeNode : Node { public DataTypeNode() { NodeClass = NodeClass.DataType; } public bool IsAbstract { get; set; } public ExtensionObject DataTypeDefinition { get; set; } }
    public class ViewNode : Node { public ViewNode() { NodeClass = NodeClass.View; } public bool ContainsNoLoops { get; set; } public byte EventNotifier { get; set; } }

    public class VariableNode : Node
    {
        public VariableNode() { NodeClass = NodeClass.Variable; }
        public Variant Value { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; }
        public UInt32Collection ArrayDimensions { get; set; } = new UInt32Collection();
        public byte AccessLevel { get; set; }
        public byte UserAccessLevel { get; set; }
        public double MinimumSamplingInterval { get; set; }
        public bool Historizing { get; set; }
    }

    public class VariableTypeNode : Node
    {
        public VariableTypeNode() { NodeClass = NodeClass.VariableType; }
        public Variant Value { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; }
        public UInt32Collection ArrayDimensions { get; set; } = new UInt32Collection();
        public bool IsAbstract { get; set; }
    }
}
