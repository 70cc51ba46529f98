using System;
using System.Runtime.Serialization;
using Opc.Ua;
using Opc.Ua.Schema.Binary;
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Calrito.Opc.Ua.Client.Types
{
    #region EnumTypeInfo Class
    /// <summary>
    /// A class that provide extended metadata for an enumerated type.
    /// </summary>
    [DataContract]
    public class EnumTypeInfo : BaseComplexTypeInfo
    {
        /// <summary>
        /// Initializes the object with default values.
        /// </summary>
        public EnumTypeInfo(EnumDefinition enumDefinition, EnumerationType enumerationType)
        {
            EnumDefinition = enumDefinition;
            EnumerationType = enumerationType;
        }

        /// <summary>
        /// Constructor for a binary schema.
        /// </summary>
        public EnumTypeInfo(
            EnumeratedType enumeratedType,
            ExpandedNodeId binaryEncoding,
            ExpandedNodeId typeId,
            ExpandedNodeId xmlEncoding)
        {
            EnumeratedType = enumeratedType;
            BinaryEncoding = binaryEncoding;
            TypeId = typeId;
            XmlEncoding = xmlEncoding;
        }
        /// <summary>
        /// Gets or sets the EnumDefinition property.
        /// </summary>
        [DataMember]
        public EnumDefinition EnumDefinition { get; set; }

        /// <summary>
        /// Gets or sets the EnumerationType property.
        /// </summary>
        [DataMember]
        public EnumerationType EnumerationType { get; set; }

        /// <summary>
        /// Gets or sets the EnumeratedType property.
        /// </summary>
        [DataMember]
        public EnumeratedType EnumeratedType { get; set; }

        /// <summary>
        /// Gets or sets the BaseDataType property.
        /// </summary>
        public override NodeId BaseDataType
        {
            get { return base.BaseDataType; }
            // The setter also derives ActualEnumValueType, so set BaseDataType through this
            // property to keep both in step.
            set
            {
                base.BaseDataType = value;

                // Byte, UInt16, UInt32 and UInt64 map to their unsigned CLR types; any other base
                // type, null included, maps to int.
                if (value == DataTypeIds.Byte)
                {
                    ActualEnumValueType = typeof(byte);
                }
                else if (value == DataTypeIds.UInt16)
                {
                    ActualEnumValueType = typeof(ushort);
                }
                else if (value == DataTypeIds.UInt32)
                {
                    ActualEnumValueType = typeof(uint);
                }
                else if (value == DataTypeIds.UInt64)
                {
                    ActualEnumValueType = typeof(ulong);
                }
                else
                {
                    ActualEnumValueType = typeof(int);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ActualEnumValueType property.
        /// </summary>
        public Type ActualEnumValueType { get; private set; }
    }
    #endregion
}
