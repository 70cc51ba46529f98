// Stand-in for the OPC UA stack (Opc.Ua): the data access variables DataItemState<T> and AnalogItemState<T>
// (Part 8), typed data variables of the DataItemType and AnalogItemType variable types.
namespace Opc.Ua
{
    public class DataItemState<T> : BaseDataVariableState<T>
    {
        public DataItemState(NodeState parent) : base(parent) { }

        protected override NodeId GetDefaultTypeDefinitionId(NamespaceTable namespaceUris) { return VariableTypeIds.DataItemType; }
    }

    public class AnalogItemState<T> : DataItemState<T>
    {
        public AnalogItemState(NodeState parent) : base(parent) { }

        protected override NodeId GetDefaultTypeDefinitionId(NamespaceTable namespaceUris) { return VariableTypeIds.AnalogItemType; }
    }
}
