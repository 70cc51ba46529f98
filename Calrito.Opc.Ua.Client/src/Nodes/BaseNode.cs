using System.Collections.Generic;
using System.Linq;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Nodes
{
    /// <summary>
    /// A node with all of its attributes read. The subclasses for each node class add the
    /// attributes of that class.
    /// </summary>
    public class BaseNode
    {
        private readonly IDictionary<uint, DataValue> m_attributes;

        /// <summary>
        /// Takes the node's attributes as read, by attribute id.
        /// </summary>
        internal BaseNode(NodeId nodeId, IDictionary<uint, DataValue> attributes)
        {
            m_attributes = attributes;
            NodeId = nodeId;
        }

        public NodeId NodeId { get; private set; }

        public NodeClass NodeClass
        {
            get { return (NodeClass)Attribute<int>(Attributes.NodeClass); }
        }

        public QualifiedName BrowseName
        {
            get { return Attribute<QualifiedName>(Attributes.BrowseName); }
        }

        public LocalizedText DisplayName
        {
            get { return Attribute<LocalizedText>(Attributes.DisplayName); }
        }

        public LocalizedText Description
        {
            get { return Attribute<LocalizedText>(Attributes.Description); }
        }

        public uint WriteMask
        {
            get { return Attribute<uint>(Attributes.WriteMask); }
        }

        public uint UserWriteMask
        {
            get { return Attribute<uint>(Attributes.UserWriteMask); }
        }

        /// <summary>The roles' permissions on the node; null when the server answered none (see GetStatusCode).</summary>
        public RolePermissionTypeCollection RolePermissions
        {
            get { return Permissions(Attributes.RolePermissions); }
        }

        /// <summary>The permissions of the session's user on the node; null when the server answered none.</summary>
        public RolePermissionTypeCollection UserRolePermissions
        {
            get { return Permissions(Attributes.UserRolePermissions); }
        }

        /// <summary>The AccessRestrictionType bits of the node.</summary>
        public ushort AccessRestrictions
        {
            get { return Attribute<ushort>(Attributes.AccessRestrictions); }
        }

        private RolePermissionTypeCollection Permissions(uint attributeId)
        {
            ExtensionObject[] values = Attribute<ExtensionObject[]>(attributeId);
            if (values == null)
            {
                return null;
            }

            RolePermissionTypeCollection permissions = new RolePermissionTypeCollection();
            permissions.AddRange(values.Select(value => value.Body as RolePermissionType));
            return permissions;
        }

        /// <summary>
        /// The status of the read of an attribute; BadAttributeIdInvalid for one the node lacks.
        /// </summary>
        public StatusCode GetStatusCode(uint attributeId)
        {
            DataValue value;
            return m_attributes.TryGetValue(attributeId, out value) ? value.StatusCode : new StatusCode(StatusCodes.BadAttributeIdInvalid);
        }

        /// <summary>
        /// An attribute's value; the type's default when the node lacks it.
        /// </summary>
        protected T Attribute<T>(uint attributeId)
        {
            DataValue value;
            return m_attributes.TryGetValue(attributeId, out value) && StatusCode.IsGood(value.StatusCode) && value.Value is T ? (T)value.Value : default(T);
        }

        /// <summary>
        /// An attribute as a data value, or null.
        /// </summary>
        protected DataValue AttributeValue(uint attributeId)
        {
            DataValue value;
            return m_attributes.TryGetValue(attributeId, out value) ? value : null;
        }

        /// <summary>
        /// The node of the class that the attributes name.
        /// </summary>
        internal static BaseNode Create(NodeId nodeId, IDictionary<uint, DataValue> attributes)
        {
            BaseNode node = new BaseNode(nodeId, attributes);
            switch (node.NodeClass)
            {
                case NodeClass.Object: return new ObjectNodeEx(nodeId, attributes);
                case NodeClass.Variable: return new VariableNodeEx(nodeId, attributes);
                case NodeClass.Method: return new MethodNodeEx(nodeId, attributes);
                case NodeClass.ObjectType: return new ObjectTypeNodeEx(nodeId, attributes);
                case NodeClass.VariableType: return new VariableTypeNodeEx(nodeId, attributes);
                case NodeClass.ReferenceType: return new ReferenceTypeNodeEx(nodeId, attributes);
                case NodeClass.DataType: return new DataTypeNodeEx(nodeId, attributes);
                case NodeClass.View: return new ViewNodeEx(nodeId, attributes);
            }

            return node;
        }

        public override string ToString()
        {
            return DisplayName != null ? DisplayName.Text : NodeId.ToString();
        }
    }
}
