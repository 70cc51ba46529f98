using System.Collections.Generic;
using System.Linq;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Types
{
    /// <summary>
    /// One bit of an option set: its name, whether it is set and whether the bit is valid.
    /// </summary>
    public class OptionSetField
    {
        public string Name { get; set; }

        public bool Value { get; set; }

        public bool IsValidBit { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The value of an OptionSet structure (its Value and ValidBits byte strings), bit by bit.
    /// </summary>
    public class OptionSetValue : BaseComplexTypeValue
    {
        /// <summary>
        /// The named bits, bit 0 first.
        /// </summary>
        public OptionSetField[] OptionSetFields { get; private set; }

        protected override IEnumerable<object> Values
        {
            get { return OptionSetFields.SelectMany(field => new object[] { field.Value, field.IsValidBit }); }
        }

        protected override void OnInitialize(BaseComplexTypeInfo info)
        {
            OptionSetFields = (((StructuredTypeInfo)info).OptionSetNames ?? new string[0]).Select(name => new OptionSetField { Name = name }).ToArray();
        }

        protected override void OnDecode(IDecoder decoder)
        {
            byte[] value = decoder.ReadByteString("Value") ?? new byte[0];
            byte[] validBits = decoder.ReadByteString("ValidBits") ?? new byte[0];
            for (int bit = 0; bit < OptionSetFields.Length; bit++)
            {
                OptionSetFields[bit].Value = IsSet(value, bit);
                OptionSetFields[bit].IsValidBit = IsSet(validBits, bit);
            }
        }

        private static bool IsSet(byte[] bytes, int bit)
        {
            return bit / 8 < bytes.Length && (bytes[bit / 8] & (1 << (bit % 8))) != 0;
        }

        /// <summary>
        /// The names of the set bits, separated by '|'.
        /// </summary>
        public override string ToString()
        {
            return string.Join("|", OptionSetFields.Where(field => field.Value).Select(field => field.Name));
        }
    }
}
