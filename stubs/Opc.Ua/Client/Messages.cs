// Stand-in for the OPC UA stack (Opc.Ua): the service structures that pass between the client session and the
// in-process server (request and response headers, notifications) and the client's node model.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua
{
    public class RequestHeader { }

    public class ResponseHeader { }

    public class ViewDescription
    {
        public NodeId ViewId { get; set; } = NodeId.Null;
    }

    public class MonitoredItemNotificationCollection : List<MonitoredItemNotification> { public MonitoredItemNotificationCollection() { } public MonitoredItemNotificationCollection(IEnumerable<MonitoredItemNotification> values) : base(values) { } }
    public class EventFieldListCollection : List<EventFieldList> { public EventFieldListCollection() { } public EventFieldListCollection(IEnumerable<EventFieldList> values) : base(values) { } }

    /// <summary>The structure for history updates of structured values (annotations).</summary>
    public class UpdateStructureDataDetails : UpdateDataDetails { }

    public class DataChangeNotification
    {
        public MonitoredItemNotificationCollection MonitoredItems { get; set; } = new MonitoredItemNotificationCollection();
    }

    public class EventNotificationList
    {
        public EventFieldListCollection Events { get; set; } = new EventFieldListCollection();
    }

    /// <summary>A publish response's message: data changes and events in NotificationData; none for a keep-alive.</summary>
    public class NotificationMessage
    {
        public uint SequenceNumber { get; set; }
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
        QualifiedName BrowseName { get; }
        LocalizedText DisplayName { get; }
    }

    public interface ILocalNode : INode
    {
        NodeId NodeId { get; }
        NodeId TypeDefinitionId { get; }
        ReferenceCollection References { get; }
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
}
