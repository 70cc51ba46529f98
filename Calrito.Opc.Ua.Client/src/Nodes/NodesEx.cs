/*
 * Wraps the attributes of one node in a typed view for each node class, and BaseNode.Create picks
 * the view from the NodeClass attribute. Each property reads from the shared attribute dictionary
 * through Attribute<T>, which gives the type's default when the attribute is absent, has a bad
 * status or holds another type. So false, 0 or null can mean either "read as that" or "not read",
 * and GetStatusCode tells the two apart. DataType, ObjectId and the argument lists are not
 * attributes; they start unset or empty and are filled through their setters.
 */
using System.Collections.Generic;
using System.Linq;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Nodes
{
    public class ObjectNodeEx : BaseNode
    {
        internal ObjectNodeEx(NodeId nodeId, IDictionary<uint, DataValue> attributes) : base(nodeId, attributes)
        {
        }

        public byte EventNotifier
        {
            get { return Attribute<byte>(Attributes.EventNotifier); }
        }

        /// <summary>
        /// True when clients can subscribe to the object's events.
        /// </summary>
        public bool HasEventNotifier
        {
            // SubscribeToEvents is bit 0, so an EventNotifier of 5 (SubscribeToEvents and
            // HistoryRead) gives true, and 4 alone gives false.
            get { return (EventNotifier & EventNotifiers.SubscribeToEvents) != 0; }
        }
    }

    /// <summary>
    /// The attributes that variables and variable types share.
    /// </summary>
    public abstract class BaseVariableNodeEx : BaseNode
    {
        internal BaseVariableNodeEx(NodeId nodeId, IDictionary<uint, DataValue> attributes) : base(nodeId, attributes)
        {
            // AttributeValue returns the entry even when its status is bad, so Value is null only
            // when the dictionary has no Value entry at all. The wrapper holds that same DataValue
            // instance, and it is built once, here.
            DataValue value = AttributeValue(Attributes.Value);
            Value = value != null ? new DataValueEx(value) : null;
        }

        /// <summary>
        /// The value as read, with its processed form.
        /// </summary>
        public DataValueEx Value { get; internal set; }

        public NodeId DataTypeId
        {
            // Null when the DataType attribute was not read.
            get { return Attribute<NodeId>(Attributes.DataType); }
        }

        /// <summary>
        /// The display name of the data type.
        /// </summary>
        public string DataType { get; internal set; }

        public int ValueRank
        {
            // An unread rank gives 0, which means OneOrMoreDimensions rather than Scalar (-1).
            get { return Attribute<int>(Attributes.ValueRank); }
        }

        public UInt32Collection ArrayDimensions
        {
            get
            {
                // Builds a new collection on every call, so changes to the returned collection are
                // not kept. Dimensions {3, 4} give "3,4" in ArrayDimensionsText.
                uint[] dimensions = Attribute<uint[]>(Attributes.ArrayDimensions);
                return dimensions != null ? new UInt32Collection(dimensions) : null;
            }
        }

        /// <summary>
        /// The array dimensions separated by commas; empty when there are none.
        /// </summary>
        public string ArrayDimensionsText
        {
            get { return ArrayDimensions != null ? string.Join(",", ArrayDimensions) : string.Empty; }
        }
    }

    public class VariableNodeEx : BaseVariableNodeEx
    {
        internal VariableNodeEx(NodeId nodeId, IDictionary<uint, DataValue> attributes) : base(nodeId, attributes)
        {
        }

        public byte AccessLevel
        {
            get { return Attribute<byte>(Attributes.AccessLevel); }
        }

        public byte UserAccessLevel
        {
            get { return Attribute<byte>(Attributes.UserAccessLevel); }
        }

        public double MinimumSamplingInterval
        {
            // 0 when the attribute was not read.
            get { return Attribute<double>(Attributes.MinimumSamplingInterval); }
        }

        public bool Historizing
        {
            get { return Attribute<bool>(Attributes.Historizing); }
        }
    }

    public class VariableTypeNodeEx : BaseVariableNodeEx
    {
        internal VariableTypeNodeEx(NodeId nodeId, IDictionary<uint, DataValue> attributes) : base(nodeId, attributes)
        {
        }

        public bool IsAbstract
        {
            get { return Attribute<bool>(Attributes.IsAbstract); }
        }
    }

    public class MethodNodeEx : BaseNode
    {
        internal MethodNodeEx(NodeId nodeId, IDictionary<uint, DataValue> attributes) : base(nodeId, attributes)
        {
            // Both lists start empty so callers can add to them without a null check.
            InputArguments = new List<Argument>();
            OutputArguments = new List<Argument>();
        }

        public bool Executable
        {
            get { return Attribute<bool>(Attributes.Executable); }
        }

        public bool UserExecutable
        {
            get { return Attribute<bool>(Attributes.UserExecutable); }
        }

        /// <summary>
        /// The object the method is called on.
        /// </summary>
        public NodeId ObjectId { get; set; }

        public List<Argument> InputArguments { get; internal set; }

        public List<Argument> OutputArguments { get; internal set; }
    }

    public class ObjectTypeNodeEx : BaseNode
    {
        internal ObjectTypeNodeEx(NodeId nodeId, IDictionary<uint, DataValue> attributes) : base(nodeId, attributes)
        {
        }

        public bool IsAbstract
        {
            get { return Attribute<bool>(Attributes.IsAbstract); }
        }
    }

    public class DataTypeNodeEx : BaseNode
    {
        internal DataTypeNodeEx(NodeId nodeId, IDictionary<uint, DataValue> attributes) : base(nodeId, attributes)
        {
        }

        public bool IsAbstract
        {
            get { return Attribute<bool>(Attributes.IsAbstract); }
        }

        /// <summary>
        /// A StructureDefinition or an EnumDefinition; null when the server answered none.
        /// </summary>
        public DataTypeDefinition DataTypeDefinition
        {
            // Null also when the body is some other type, or when the attribute is absent or bad.
            get { return Attribute<ExtensionObject>(Attributes.DataTypeDefinition)?.Body as DataTypeDefinition; }
        }
    }

    public class ReferenceTypeNodeEx : BaseNode
    {
        internal ReferenceTypeNodeEx(NodeId nodeId, IDictionary<uint, DataValue> attributes) : base(nodeId, attributes)
        {
        }

        public bool IsAbstract
        {
            get { return Attribute<bool>(Attributes.IsAbstract); }
        }

        public bool Symmetric
        {
            get { return Attribute<bool>(Attributes.Symmetric); }
        }

        /// <summary>
        /// The name of the inverse direction; an empty text for a symmetric type.
        /// </summary>
        public LocalizedText InverseName
        {
            // Falls back to LocalizedText.Null rather than null, so callers can read Text without
            // checking.
            get { return Attribute<LocalizedText>(Attributes.InverseName) ?? LocalizedText.Null; }
        }
    }

    public class ViewNodeEx : BaseNode
    {
        internal ViewNodeEx(NodeId nodeId, IDictionary<uint, DataValue> attributes) : base(nodeId, attributes)
        {
        }

        public bool ContainsNoLoops
        {
            get { return Attribute<bool>(Attributes.ContainsNoLoops); }
        }

        public byte EventNotifier
        {
            get { return Attribute<byte>(Attributes.EventNotifier); }
        }

        /// <summary>
        /// The names of the set EventNotifier bits, separated by " | "; "None" when none is set.
        /// </summary>
        public string EventNotifierText
        {
            get
            {
                // The array index is the bit number, and Where's index selects the bit. Bit 1 has
                // no name, and bits above 3 fall outside the array, so neither can ever appear.
                // For example, 5 has bits 0 and 2 set and gives "SubscribeToEvents | HistoryRead".
                string[] names = new[] { "SubscribeToEvents", null, "HistoryRead", "HistoryWrite" }
                    .Where((name, bit) => name != null && (EventNotifier & (1 << bit)) != 0).ToArray();
                return names.Length != 0 ? string.Join(" | ", names) : "None";
            }
        }
    }
}
