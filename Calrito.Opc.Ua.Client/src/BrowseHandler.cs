using System.Collections.Generic;
using System.Linq;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// Answers a session's questions about the server's types and names, from the session's node
    /// cache.
    /// </summary>
    public class BrowseHandler
    {
        private readonly ClientSession m_session;

        internal BrowseHandler(ClientSession session)
        {
            m_session = session;
        }

        /// <summary>
        /// The direct subtypes of a reference type.
        /// </summary>
        public IEnumerable<ReferenceTypeNode> GetSubTypes(NodeId referenceTypeId)
        {
            global::Opc.Ua.Client.NodeCache cache = NodeCache;
            return cache.FindSubTypes(referenceTypeId).Select(id => cache.Find(id)).OfType<ReferenceTypeNode>().ToList();
        }

        /// <summary>
        /// The subtypes of an event type and, with includeSelectFields, the fields (properties
        /// and variables) that it declares.
        /// </summary>
        public IEnumerable<ReferenceDescription> GetEventTypes(NodeId eventTypeId, bool includeSelectFields)
        {
            IEnumerable<ReferenceDescription> references = m_session.Browse(eventTypeId, new BrowseDescriptionEx { ReferenceTypeId = ReferenceTypeIds.HasSubtype, NodeClassMask = (uint)NodeClass.ObjectType });
            if (includeSelectFields)
            {
                references = references.Concat(m_session.Browse(eventTypeId, new BrowseDescriptionEx { ReferenceTypeId = ReferenceTypeIds.Aggregates, NodeClassMask = (uint)NodeClass.Variable }));
            }

            return references.ToList();
        }

        /// <summary>
        /// The display name of the node with this id text; the text itself when it names no node.
        /// </summary>
        public string GetNodeName(string nodeId)
        {
            try
            {
                return NodeCache.GetDisplayText(NodeId.Parse(nodeId));
            }
            catch (ServiceResultException)
            {
                return nodeId;
            }
        }

        /// <summary>
        /// True when the type is the given type or one of its subtypes.
        /// </summary>
        public bool IsTypeOf(ExpandedNodeId typeId, NodeId superTypeId)
        {
            return !NodeId.IsNull(typeId) && NodeCache.IsTypeOf(typeId, superTypeId);
        }

        private global::Opc.Ua.Client.NodeCache NodeCache
        {
            get { return m_session.Connected.NodeCache; }
        }
    }
}
