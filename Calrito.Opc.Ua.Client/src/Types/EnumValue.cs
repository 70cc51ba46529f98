using System;
using System.Collections.Generic;
using System.Linq;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Types
{
    /// <summary>
    /// How an enumerated type defines its values.
    /// </summary>
    public enum EnumerationType
    {
        /// <summary>By an EnumStrings property: the values are 0, 1, 2 ... in the order of the names.</summary>
        Strings,
        /// <summary>By an EnumValues property or an EnumDefinition: each name has its own value.</summary>
        Values,
        /// <summary>By an OptionSetValues property: each name is a bit of an unsigned integer.</summary>
        OptionSet
    }

    /// <summary>
    /// The value of an enumerated type known from the server's type system: the number, with the
    /// names of the type's values. For an option set the number is a bit mask.
    /// </summary>
    public class EnumValue : BaseComplexTypeValue
    {
        private EnumFieldCollection m_fields = new EnumFieldCollection();

        public int Value { get; set; }

        /// <summary>
        /// The names of the type's values (of its bits, for an option set).
        /// </summary>
        public List<string> ValueStrings { get; private set; }

        public bool IsOptionSet { get; private set; }

        /// <summary>
        /// The CLR type the value is encoded as (int, or the option set's unsigned type).
        /// </summary>
        public Type ActualEnumValueType { get; private set; }

        protected override IEnumerable<object> Values
        {
            get { return new object[] { Value }; }
        }

        /// <summary>
        /// The value as the type it is written as.
        /// </summary>
        public object GetValueToEncode()
        {
            return ActualEnumValueType == typeof(int) ? (object)Value : Convert.ChangeType(unchecked((uint)Value), ActualEnumValueType);
        }

        protected override void OnInitialize(BaseComplexTypeInfo info)
        {
            EnumTypeInfo enumTypeInfo = (EnumTypeInfo)info;
            m_fields = enumTypeInfo.EnumDefinition.Fields;
            ValueStrings = m_fields.Select(field => field.Name).ToList();
            IsOptionSet = enumTypeInfo.EnumerationType == EnumerationType.OptionSet;
            ActualEnumValueType = enumTypeInfo.ActualEnumValueType ?? typeof(int);
            Value = IsOptionSet || m_fields.Count == 0 ? 0 : (int)m_fields[0].Value;
        }

        protected override void OnDecode(IDecoder decoder)
        {
            Value = ActualEnumValueType == typeof(int) ? decoder.ReadInt32("Value") : unchecked((int)Convert.ToUInt64(ReadUnsigned(decoder)));
        }

        private object ReadUnsigned(IDecoder decoder)
        {
            if (ActualEnumValueType == typeof(byte)) return decoder.ReadByte("Value");
            if (ActualEnumValueType == typeof(ushort)) return decoder.ReadUInt16("Value");
            if (ActualEnumValueType == typeof(ulong)) return decoder.ReadUInt64("Value");
            return decoder.ReadUInt32("Value");
        }

        /// <summary>
        /// The name of the value (its number when it has none); for an option set the names of
        /// the set bits, separated by '|'.
        /// </summary>
        public override string ToString()
        {
            if (IsOptionSet)
            {
                return string.Join("|", m_fields.Where(field => field.Value != 0 && (Value & field.Value) == field.Value).Select(field => field.Name));
            }

            EnumField match = m_fields.FirstOrDefault(field => field.Value == Value);
            return match != null ? match.Name : Value.ToString();
        }
    }
}
