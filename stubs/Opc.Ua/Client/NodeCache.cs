// Stand-in for the OPC UA stack (Opc.Ua.Client): the session's node cache. It reads nodes with their
// references from the server on first use and answers type questions (supertypes, subtypes) from them.
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua.Client
{
    public class NodeCache : ITypeTable
    {
        private readonly Session m_session;
        private readonly Dictionary<NodeId, Node> m_nodes = new Dictionary<NodeId, Node>();

        public NodeCache(Session session) { m_session = session; }

        public NamespaceTable NamespaceUris { get { return m_session.NamespaceUris; } }

        private NodeId Local(ExpandedNodeId nodeId) { return ExpandedNodeId.ToNodeId(nodeId, NamespaceUris); }

        /// <summary>The node, read from the server on first use; null for a node the server does not know.</summary>
        public INode Find(ExpandedNodeId nodeId)
        {
            NodeId id = Local(nodeId);
            if (NodeId.IsNull(id)) return null;
            Node node;
            lock (m_nodes) { if (m_nodes.TryGetValue(id, out node)) return node; }
            try { return FetchNode(id); }
            catch (ServiceResultException) { return null; }
        }

        /// <summary>Reads a node's attributes and references from the server and caches it.</summary>
        public Node FetchNode(ExpandedNodeId nodeId)
        {
            NodeId id = Local(nodeId);
            Node node = m_session.ReadNode(id);
            foreach (ReferenceDescription reference in m_session.FetchReferences(id))
            {
                node.References.Add(new NodeStateReference(reference.ReferenceTypeId, !reference.IsForward, reference.NodeId));
                if (reference.IsForward && reference.ReferenceTypeId == ReferenceTypeIds.HasTypeDefinition) node.TypeDefinitionId = Local(reference.NodeId);
            }
            lock (m_nodes) m_nodes[id] = node;
            return node;
        }

        public NodeId FindSuperType(NodeId typeId)
        {
            Node node = Find(typeId) as Node;
            IReference reference = node != null ? node.References.FirstOrDefault(r => r.IsInverse && r.ReferenceTypeId == ReferenceTypeIds.HasSubtype) : null;
            return reference != null ? Local(reference.TargetId) : null;
        }

        public IList<NodeId> FindSubTypes(ExpandedNodeId typeId)
        {
            Node node = Find(typeId) as Node;
            if (node == null) return new List<NodeId>();
            return node.References.Where(r => !r.IsInverse && r.ReferenceTypeId == ReferenceTypeIds.HasSubtype).Select(r => Local(r.TargetId)).ToList();
        }

        public bool IsTypeOf(NodeId subTypeId, NodeId superTypeId) { return TypeTables.IsTypeOf(this, subTypeId, superTypeId); }

        public bool IsTypeOf(ExpandedNodeId subTypeId, ExpandedNodeId superTypeId) { return IsTypeOf(Local(subTypeId), Local(superTypeId)); }

        public string GetDisplayText(INode node) { return node == null ? string.Empty : node.DisplayName != null ? node.DisplayName.Text : node.BrowseName.Name; }

        public string GetDisplayText(ExpandedNodeId nodeId)
        {
            INode node = Find(nodeId);
            return node != null ? GetDisplayText(node) : nodeId != null ? nodeId.ToString() : string.Empty;
        }
    }
}
