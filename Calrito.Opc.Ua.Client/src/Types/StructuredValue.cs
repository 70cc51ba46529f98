/*
 * Holds a structure's field values, laid out by the structure's definition. OnInitialize makes one
 * ComplexTypeField per definition field, in definition order, each with its CLR type and a
 * starting value, and OnDecode fills those fields from a decoder in the same order. ReadField
 * chooses each field's read from its data type: enumerations become EnumValue objects, registered
 * encodeable types are decoded as themselves, Null and Variant go through a variant read,
 * ExtensionObject through extension objects, and other built-in types through ReadScalar or
 * ReadArray. A structure with optional fields reads an EncodingMask first, and each optional field
 * uses one bit of it. UnionStructuredValue reads a switch position first and decodes only the
 * field it picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Types
{
    /// <summary>
    /// One field of a structured value: its definition, the CLR type of its value and the value.
    /// </summary>
    public class ComplexTypeField
    {
        /// <summary>
        /// Only StructuredValue.OnInitialize creates these, one per definition field and in
        /// definition order.
        /// </summary>
        internal ComplexTypeField(StructureField structureField, Type innerType, object value)
        {
            StructureField = structureField;
            InnerType = innerType;
            Value = value;
        }

        public string Name
        {
            get { return StructureField.Name; }
        }

        /// <summary>The CLR type of the field's value.</summary>
        public Type InnerType { get; private set; }

        /// <summary>The field's definition (data type, value rank, optional).</summary>
        public StructureField StructureField { get; private set; }

        /// <summary>
        /// Written by decoding and by the indexer; nothing checks the value against InnerType.
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// The value of a structure known from the server's type system, field by field. Optional
    /// fields that are absent hold null.
    /// </summary>
    public class StructuredValue : BaseComplexTypeValue
    {
        /// <summary>
        /// Fields keep the order of Definition.Fields. The EncodingMask bits and the union's
        /// SwitchFieldPosition both depend on that order.
        /// </summary>
        public List<ComplexTypeField> Fields { get; private set; }

        /// <summary>
        /// The value of the field with the given name.
        /// </summary>
        public object this[string name]
        {
            // Goes through Field, so an unknown name throws ArgumentException; when two fields
            // share a name, only the first is reached.
            get { return Field(name).Value; }
            set { Field(name).Value = value; }
        }

        protected StructureDefinition Definition
        {
            // Casts the base's type info, so this works only after initializing with a
            // StructuredTypeInfo; any other info throws InvalidCastException.
            get { return ((StructuredTypeInfo)ComplexTypeInfo).StructureDefinition; }
        }

        protected override IEnumerable<object> Values
        {
            // Field values in field order, computed when enumerated.
            get { return Fields.Select(field => field.Value); }
        }

        protected override void OnInitialize(BaseComplexTypeInfo info)
        {
            // The type table is fetched once here and passed to InnerTypeOf for every field.
            ITypeTable typeTable = EncodeableFactoryExtension.GetTypeTable(Factory, new Domain());
            // Optional fields, and every field of a union, start as null. Other fields get their
            // data type's default value, shaped by the field's value rank and array dimensions.
            Fields = Definition.Fields.Select(field => new ComplexTypeField(field, InnerTypeOf(field, typeTable),
                field.IsOptional || Definition.StructureType == StructureType.Union ? null
                : DataTypeUtils.GetDefaultValueForDataType(field.DataType, Factory, field.ValueRank, 0, field.ArrayDimensions.Select(d => (int)d).ToArray()))).ToList();
        }

        protected override void OnDecode(IDecoder decoder)
        {
            // Only a structure with optional fields carries an EncodingMask. For other structures
            // all bits are set, so any field marked optional is always read.
            uint encodingMask = Definition.StructureType == StructureType.StructureWithOptionalFields ? decoder.ReadUInt32("EncodingMask") : uint.MaxValue;
            // The index advances only for optional fields, because the || stops at a required
            // field before the increment. So the Nth optional field owns bit N. Example: fields A
            // (required), B (optional) and C (optional) with mask 0b10: A is read, B tests bit 0,
            // which is clear, so B stays null, and C tests bit 1, which is set, so C is read.
            int optionalIndex = 0;
            foreach (ComplexTypeField field in Fields)
            {
                // Reset first, so an optional field that is absent does not keep its value from an
                // earlier decode.
                field.Value = null;
                if (!field.StructureField.IsOptional || (encodingMask & (1u << optionalIndex++)) != 0)
                {
                    field.Value = ReadField(decoder, field);
                }
            }
        }

        /// <summary>
        /// Reads a field's value by its data type: built-in types by their own reads, registered
        /// structures and enumerations as their values, abstract structures as extension objects
        /// and BaseDataType as a variant.
        /// </summary>
        protected object ReadField(IDecoder decoder, ComplexTypeField field)
        {
            StructureField definition = field.StructureField;
            // Any rank other than Scalar takes an array read below.
            bool scalar = definition.ValueRank == ValueRanks.Scalar;
            Type systemType = Factory.GetSystemType(definition.DataType);

            if (systemType == typeof(EnumValue))
            {
                // Enumeration values are read as Int32 and wrapped in an EnumValue of the field's
                // data type. Non-scalar enumeration fields are read as one-dimensional Int32
                // arrays.
                return scalar ? ToEnumValue(decoder.ReadInt32(definition.Name), definition.DataType)
                    : (object)decoder.ReadArray(definition.Name, ValueRanks.OneDimension, BuiltInType.Int32).Cast<int>().Select(value => ToEnumValue(value, definition.DataType)).ToArray();
            }

            // Registered structure types are decoded as their own encodeable class, one value or
            // an array.
            if (systemType != null && typeof(IEncodeable).IsAssignableFrom(systemType))
            {
                return scalar ? DecoderHelper.DecodeEncodeable(decoder, definition.Name, systemType, definition.DataType)
                    : (object)DecoderHelper.DecodeEncodeableArray(decoder, definition.Name, systemType, definition.DataType);
            }

            // Falls back to the data type's built-in type, looked up through a freshly fetched
            // type table.
            BuiltInType builtInType = TypeInfo.GetBuiltInType(definition.DataType, EncodeableFactoryExtension.GetTypeTable(Factory, new Domain()));
            switch (builtInType)
            {
                // A data type that maps to no built-in type (Null) is read the same way as a
                // Variant field.
                case BuiltInType.Null:
                case BuiltInType.Variant:
                    return scalar ? DecoderHelper.DecodeVariant(decoder, definition.Name) : (object)decoder.ReadArray(definition.Name, definition.ValueRank, BuiltInType.Variant);
                case BuiltInType.ExtensionObject:
                    return scalar ? DecoderHelper.DecodeExtensionObject(decoder, definition.Name) : (object)DecoderHelper.DecodeExtensionObjectArray(decoder, definition.Name).ToArray();
                // An enumeration with no registered EnumValue type is read as a plain Int32
                // number.
                case BuiltInType.Enumeration:
                    builtInType = BuiltInType.Int32;
                    break;
            }

            return scalar ? ReadScalar(decoder, definition.Name, builtInType) : decoder.ReadArray(definition.Name, definition.ValueRank, builtInType);
        }

        private EnumValue ToEnumValue(int value, NodeId dataType)
        {
            // Each element gets its own EnumValue with the field's data type as TypeId,
            // initialized from the factory, so its names come from that type.
            EnumValue enumValue = new EnumValue { TypeId = dataType };
            enumValue.Initialize(Factory);
            enumValue.Value = value;
            return enumValue;
        }

        /// <summary>
        /// Each built-in type maps to the decoder read of the same name. Any other built-in type,
        /// such as Variant or ExtensionObject, is not handled here and throws.
        /// </summary>
        private static object ReadScalar(IDecoder decoder, string name, BuiltInType builtInType)
        {
            switch (builtInType)
            {
                case BuiltInType.Boolean: return decoder.ReadBoolean(name);
                case BuiltInType.SByte: return decoder.ReadSByte(name);
                case BuiltInType.Byte: return decoder.ReadByte(name);
                case BuiltInType.Int16: return decoder.ReadInt16(name);
                case BuiltInType.UInt16: return decoder.ReadUInt16(name);
                case BuiltInType.Int32: return decoder.ReadInt32(name);
                case BuiltInType.UInt32: return decoder.ReadUInt32(name);
                case BuiltInType.Int64: return decoder.ReadInt64(name);
                case BuiltInType.UInt64: return decoder.ReadUInt64(name);
                case BuiltInType.Float: return decoder.ReadFloat(name);
                case BuiltInType.Double: return decoder.ReadDouble(name);
                case BuiltInType.String: return decoder.ReadString(name);
                case BuiltInType.DateTime: return decoder.ReadDateTime(name);
                case BuiltInType.Guid: return decoder.ReadGuid(name);
                case BuiltInType.ByteString: return decoder.ReadByteString(name);
                case BuiltInType.XmlElement: return decoder.ReadXmlElement(name);
                case BuiltInType.NodeId: return decoder.ReadNodeId(name);
                case BuiltInType.ExpandedNodeId: return decoder.ReadExpandedNodeId(name);
                case BuiltInType.StatusCode: return decoder.ReadStatusCode(name);
                case BuiltInType.QualifiedName: return decoder.ReadQualifiedName(name);
                case BuiltInType.LocalizedText: return decoder.ReadLocalizedText(name);
                case BuiltInType.DataValue: return decoder.ReadDataValue(name);
                case BuiltInType.DiagnosticInfo: return decoder.ReadDiagnosticInfo(name);
            }

            // Raised as BadDecodingError, so a field with an unreadable type stops the whole
            // decode.
            throw ServiceResultException.Create(StatusCodes.BadDecodingError, "The field {0} has no readable type ({1}).", name, builtInType);
        }

        /// <summary>
        /// The CLR type of a field: the registered type of its data type or that of its built-in
        /// type, as an array for one dimension and a Matrix for more.
        /// </summary>
        private Type InnerTypeOf(StructureField field, ITypeTable typeTable)
        {
            // Tries the type registered for the data type first, then the CLR type of its built-in
            // type, and uses Variant when neither is known.
            Type type = TypeInfo.GetSystemType(field.DataType, Factory)
                ?? TypeInfo.GetSystemType(TypeInfo.GetBuiltInType(field.DataType, typeTable), ValueRanks.Scalar)
                ?? typeof(Variant);
            if (field.ValueRank == ValueRanks.Scalar)
            {
                return type;
            }

            // A one-dimensional field becomes an array of the element type, e.g. int[]. Any rank
            // other than Scalar and OneDimension gives Matrix.
            return field.ValueRank == ValueRanks.OneDimension ? type.MakeArrayType() : typeof(Matrix);
        }

        private ComplexTypeField Field(string name)
        {
            // Names are compared with ==, which is ordinal and case-sensitive.
            ComplexTypeField field = Fields.FirstOrDefault(f => f.Name == name);
            if (field == null)
            {
                throw new ArgumentException(Utils.Format("{0} has no field {1}.", TypeName, name), "name");
            }

            return field;
        }

        /// <summary>
        /// The field values in braces, separated by '|'.
        /// </summary>
        public override string ToString()
        {
            // Arrays show only their length, and Convert.ToString turns null into an empty string.
            // Example: values 5, an int[3] and null give "{5 | [3] | }".
            return "{" + string.Join(" | ", Values.Select(value => value is Array array ? "[" + array.Length + "]" : Convert.ToString(value))) + "}";
        }
    }

    /// <summary>
    /// The value of a union: one field, chosen by SwitchFieldPosition (1 for the first field, 0
    /// for none), holds a value.
    /// </summary>
    public class UnionStructuredValue : StructuredValue
    {
        /// <summary>
        /// The position of the chosen field, from 1; 0 when no field is chosen.
        /// </summary>
        public uint SwitchFieldPosition { get; set; }

        protected override IEnumerable<object> Values
        {
            // The switch position comes first, then the field values, so two unions with the same
            // values but different positions differ.
            get { return new object[] { SwitchFieldPosition }.Concat(base.Values); }
        }

        protected override void OnDecode(IDecoder decoder)
        {
            // The switch position comes before any field data.
            SwitchFieldPosition = decoder.ReadUInt32("SwitchField");
            foreach (ComplexTypeField field in Fields)
            {
                // Every field is cleared, so only the chosen field can hold a value after the
                // decode.
                field.Value = null;
            }

            // A position of 0, or one greater than the field count, reads no field data and leaves
            // every field null. Example: position 2 with three fields decodes only Fields[1].
            if (SwitchFieldPosition > 0 && SwitchFieldPosition <= Fields.Count)
            {
                ComplexTypeField field = Fields[(int)SwitchFieldPosition - 1];
                field.Value = ReadField(decoder, field);
            }
        }

        public override string ToString()
        {
            // Uses the same bounds as OnDecode. Example: position 1 with a first field named A
            // holding 7 gives "{A = 7}"; a position out of range gives "{}".
            return SwitchFieldPosition > 0 && SwitchFieldPosition <= Fields.Count
                ? "{" + Fields[(int)SwitchFieldPosition - 1].Name + " = " + Fields[(int)SwitchFieldPosition - 1].Value + "}" : "{}";
        }
    }
}
