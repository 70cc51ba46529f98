/*
 * Extends an OPC UA reference description with a settable reference type name string, either empty
 * or built by copying an existing description.
 */
using Opc.Ua;

namespace Calrito.Opc.Ua.Client
{
    public class ReferenceDescriptionEx : ReferenceDescription
    {
        public ReferenceDescriptionEx() : base()
        {

        }

        /// <summary>
        /// Copies eight fields from the given description, leaving ReferenceTypeName null; a null
        /// argument throws NullReferenceException on the first read.
        /// </summary>
        public ReferenceDescriptionEx(ReferenceDescription referenceDescription) : base()
        {
            this.ReferenceTypeId = referenceDescription.ReferenceTypeId;
            this.DisplayName = referenceDescription.DisplayName;
            this.BrowseName = referenceDescription.BrowseName;
            this.IsForward = referenceDescription.IsForward;
            this.NodeId = referenceDescription.NodeId;
            this.NodeClass = referenceDescription.NodeClass;
            this.TypeDefinition = referenceDescription.TypeDefinition;
            this.Unfiltered = referenceDescription.Unfiltered;
        }

        // extended properties
        public string ReferenceTypeName { get; set; }
    }
}
