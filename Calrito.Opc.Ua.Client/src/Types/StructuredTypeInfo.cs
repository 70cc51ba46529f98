using System.Runtime.Serialization;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Types
{
    /// <summary>
    /// The metadata of a structured type (a structure, a structure with optional fields, a union
    /// or an option set): its definition and, for an option set, the names of its bits.
    /// </summary>
    [DataContract]
    public class StructuredTypeInfo : BaseComplexTypeInfo
    {
        public StructuredTypeInfo(StructureDefinition structureDefinition)
        {
            StructureDefinition = structureDefinition;
        }

        [DataMember]
        public StructureDefinition StructureDefinition { get; set; }

        /// <summary>
        /// The names of an option set's bits, bit 0 first; null for other structures.
        /// </summary>
        [DataMember]
        public string[] OptionSetNames { get; set; }
    }
}
