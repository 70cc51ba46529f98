using System;
using System.Linq;
using Calrito.Opc.Ua.Client.Types;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// A data value with its processed form: the body of an extension object that the session
    /// decoded (a StructuredValue, for example), or an EnumValue for a number of an enumerated
    /// type, together with the data type and the complex type's metadata.
    /// </summary>
    public class DataValueEx
    {
        public DataValueEx(DataValue dataValue)
        {
            Wrapped = dataValue ?? new DataValue();
            Process();
        }

        /// <summary>
        /// The data value itself.
        /// </summary>
        public DataValue Wrapped { get; private set; }

        /// <summary>
        /// The raw value; setting it processes it again.
        /// </summary>
        public object Value
        {
            get { return Wrapped.Value; }
            set
            {
                Wrapped.Value = value;
                Process();
            }
        }

        public StatusCode StatusCode
        {
            get { return Wrapped.StatusCode; }
            set { Wrapped.StatusCode = value; }
        }

        public DateTime SourceTimestamp
        {
            get { return Wrapped.SourceTimestamp; }
            set { Wrapped.SourceTimestamp = value; }
        }

        public DateTime ServerTimestamp
        {
            get { return Wrapped.ServerTimestamp; }
            set { Wrapped.ServerTimestamp = value; }
        }

        /// <summary>
        /// The value to show: a decoded complex value instead of its extension object, an
        /// EnumValue (or array of them) instead of a number of an enumerated type, else the value.
        /// </summary>
        public object ProcessedValue { get; private set; }

        /// <summary>
        /// The metadata of the processed value's complex type; null for other values.
        /// </summary>
        public BaseComplexTypeInfo ProcessedValueComplexTypeInfo { get; private set; }

        /// <summary>
        /// The data type of the processed value, where known.
        /// </summary>
        public NodeId DataType { get; private set; }

        /// <summary>
        /// Turns a number (or an array of numbers) of one of the session's enumerated types into
        /// an EnumValue (or an array of them) as the processed value; other values stay as they are.
        /// </summary>
        public void TryConvertToEnumValue(ClientSession session, NodeId dataType, int valueRank)
        {
            EnumTypeInfo enumTypeInfo = session != null && !NodeId.IsNull(dataType) ? session.GetComplexTypeInfo(dataType) as EnumTypeInfo : null;
            if (enumTypeInfo == null || Wrapped.Value == null)
            {
                return;
            }

            Array numbers = Wrapped.Value as Array;
            if (numbers == null && valueRank == ValueRanks.Scalar)
            {
                ProcessedValue = ToEnumValue(session, dataType, Wrapped.Value);
            }
            else if (numbers != null && numbers.Rank == 1)
            {
                ProcessedValue = numbers.Cast<object>().Select(number => ToEnumValue(session, dataType, number)).ToArray();
            }
            else
            {
                return;
            }

            ProcessedValueComplexTypeInfo = enumTypeInfo;
            DataType = dataType;
        }

        private static EnumValue ToEnumValue(ClientSession session, NodeId dataType, object number)
        {
            EnumValue enumValue = (EnumValue)session.GetDefaultValueForDatatype(dataType, ValueRanks.Scalar);
            enumValue.Value = unchecked((int)Convert.ToInt64(number));
            return enumValue;
        }

        /// <summary>
        /// Takes the complex value out of its extension object.
        /// </summary>
        private void Process()
        {
            ProcessedValue = Wrapped.Value;
            ProcessedValueComplexTypeInfo = null;
            DataType = null;

            BaseComplexTypeValue complexValue = (Wrapped.Value as ExtensionObject)?.Body as BaseComplexTypeValue;
            if (complexValue != null)
            {
                ProcessedValue = complexValue;
                ProcessedValueComplexTypeInfo = complexValue.ComplexTypeInfo;
                DataType = ExpandedNodeId.ToNodeId(complexValue.TypeId, null);
            }
        }
    }
}
