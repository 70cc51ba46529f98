using System.Runtime.Serialization;
using Opc.Ua;
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Calrito.Opc.Ua.Client.Types
{
    #region BaseComplexTypeInfo Class
    /// <summary>
    /// A class that provide extended metadata for a complex type.
    /// </summary>
    [DataContract]
    public abstract class BaseComplexTypeInfo
    {
        /// <summary>
        /// Gets or sets the TypeId property.
        /// </summary>
        [DataMember]
        public ExpandedNodeId TypeId { get; set; }

        /// <summary>
        /// Gets or sets the BinaryEncoding property.
        /// </summary>
        [DataMember]
        public ExpandedNodeId BinaryEncoding { get; set; }

        /// <summary>
        /// Gets or sets the XmlEncoding property.
        /// </summary>
        [DataMember]
        public ExpandedNodeId XmlEncoding { get; set; }

        /// <summary>
        /// Gets or sets the BaseDataType property.
        /// </summary>
        [DataMember]
        public virtual NodeId BaseDataType { get; set; }

        /// <summary>
        /// Gets or sets the TypeName property.
        /// </summary>
        [DataMember]
        public System.Xml.XmlQualifiedName TypeName { get; set; }
    }
    #endregion
}
