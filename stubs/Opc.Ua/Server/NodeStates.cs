// Stand-in for the OPC UA stack (Opc.Ua): the server-side node classes that hold the address space of the
// in-process server (NodeState and its object, variable, method, type, view and event kinds).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Opc.Ua.Server;

namespace Opc.Ua
{
    /// <summary>What changed on a node since its change masks were last cleared.</summary>
    [Flags]
    public enum NodeStateChangeMasks { None = 0, Children = 1, References = 2, NonValue = 4, Value = 8 }

    /// <summary>The severities of OPC UA Part 5 for events.</summary>
    public enum EventSeverity { High = 800 }

    /// <summary>What the server hands to node callbacks: itself and its tables.</summary>
    public interface ISystemContext
    {
        object SystemHandle { get; }
        NamespaceTable NamespaceUris { get; }
        ITypeTable TypeTable { get; }
        IEncodeableFactory EncodeableFactory { get; }
    }

    public class SystemContext : ISystemContext
    {
        public object SystemHandle { get; set; }
        public NamespaceTable NamespaceUris { get; set; }
        public ITypeTable TypeTable { get; set; }
        public IEncodeableFactory EncodeableFactory { get; set; }
    }

    /// <summary>A reference from a node: its type, direction and target.</summary>
    public interface IReference
    {
        NodeId ReferenceTypeId { get; }
        bool IsInverse { get; }
        ExpandedNodeId TargetId { get; }
    }

    public class NodeStateReference : IReference
    {
        public NodeStateReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            ReferenceTypeId = referenceTypeId; IsInverse = isInverse; TargetId = targetId;
        }

        public NodeId ReferenceTypeId { get; private set; }
        public bool IsInverse { get; private set; }
        public ExpandedNodeId TargetId { get; private set; }

        public bool Matches(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            return ReferenceTypeId == referenceTypeId && IsInverse == isInverse && TargetId == targetId;
        }
    }

    public delegate ServiceResult NodeValueSimpleEventHandler(ISystemContext context, NodeState node, ref object value);
    public delegate ServiceResult GenericMethodCalledEventHandler(ISystemContext context, MethodState method, IList<object> inputArguments, IList<object> outputArguments);

    /// <summary>A node of the address space with its attributes, children and references.</summary>
    public abstract partial class NodeState
    {
        private readonly List<BaseInstanceState> m_children = new List<BaseInstanceState>();
        private readonly List<NodeStateReference> m_references = new List<NodeStateReference>();

        protected NodeState(NodeClass nodeClass) { NodeClass = nodeClass; }

        public NodeClass NodeClass { get; private set; }
        public NodeId NodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
        public AttributeWriteMask WriteMask { get; set; }
        public AttributeWriteMask UserWriteMask { get; set; }
        /// <summary>The node's role permissions and access restrictions; null for a node that holds none.</summary>
        public RolePermissionTypeCollection RolePermissions { get; set; }
        public RolePermissionTypeCollection UserRolePermissions { get; set; }
        public AccessRestrictionType? AccessRestrictions { get; set; }
        public NodeStateChangeMasks ChangeMasks { get; set; }

        /// <summary>The server whose address space holds this node, once added.</summary>
        internal StandardServer Server { get; set; }

        public void AddChild(BaseInstanceState child)
        {
            if (!m_children.Contains(child))
            {
                child.Parent = this;
                m_children.Add(child);
            }
            ChangeMasks |= NodeStateChangeMasks.Children;
            if (Server != null) Server.AddNode(child);
        }

        public void RemoveChild(BaseInstanceState child)
        {
            if (m_children.Remove(child)) ChangeMasks |= NodeStateChangeMasks.Children;
        }

        public virtual void GetChildren(ISystemContext context, IList<BaseInstanceState> children)
        {
            foreach (BaseInstanceState child in m_children) children.Add(child);
        }

        public BaseInstanceState FindChild(ISystemContext context, QualifiedName browseName)
        {
            return FindChild(context, browseName, false, null);
        }

        protected virtual BaseInstanceState FindChild(ISystemContext context, QualifiedName browseName, bool createOrReplace, BaseInstanceState replacement)
        {
            if (QualifiedName.IsNull(browseName)) return null;
            BaseInstanceState found = m_children.FirstOrDefault(c => c.BrowseName == browseName);
            if (createOrReplace && replacement != null)
            {
                if (found != null) m_children.Remove(found);
                AddChild(replacement);
                return replacement;
            }
            return found;
        }

        public void AddReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            if (ReferenceExists(referenceTypeId, isInverse, targetId)) return;
            m_references.Add(new NodeStateReference(referenceTypeId, isInverse, targetId));
            ChangeMasks |= NodeStateChangeMasks.References;
            if (Server != null) Server.LinkReference(this, referenceTypeId, isInverse, targetId);
        }

        /// <summary>
        /// In this stub, removing a reference leaves ChangeMasks untouched, whereas the stack's
        /// NodeState.RemoveReference sets the References bit when it removes a match.
        /// </summary>
        public bool RemoveReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            return m_references.RemoveAll(r => r.Matches(referenceTypeId, isInverse, targetId)) > 0;
        }

        public bool ReferenceExists(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            return m_references.Any(r => r.Matches(referenceTypeId, isInverse, targetId));
        }

        /// <summary>The references this node holds itself (children, parent and type come from the attributes).</summary>
        public virtual void GetReferences(ISystemContext context, IList<IReference> references)
        {
            foreach (NodeStateReference reference in m_references) references.Add(reference);
        }

        /// <summary>Sets the identity of the node, initializes it and gives its children node ids.</summary>
        public void Create(ISystemContext context, NodeId nodeId, QualifiedName browseName, LocalizedText displayName, bool assignNodeIds)
        {
            if (nodeId != null) NodeId = nodeId;
            if (browseName != null) BrowseName = browseName;
            DisplayName = displayName ?? DisplayName ?? (BrowseName != null ? new LocalizedText(BrowseName.Name) : null);
            Initialize(context);
            if (assignNodeIds) AssignNodeIds(context);
        }

        /// <summary>Gives every child without a node id one made from its parent's id and its browse name.</summary>
        internal void AssignNodeIds(ISystemContext context)
        {
            List<BaseInstanceState> children = new List<BaseInstanceState>();
            GetChildren(context, children);
            foreach (BaseInstanceState child in children)
            {
                if (NodeId.IsNull(child.NodeId) && !NodeId.IsNull(NodeId) && child.BrowseName != null)
                {
                    child.NodeId = new NodeId(Utils.Format("{0}_{1}", NodeId.Identifier, child.BrowseName.Name), NodeId.NamespaceIndex);
                }
                child.AssignNodeIds(context);
            }
        }

        protected virtual void Initialize(ISystemContext context) { }

        protected virtual void InitializeOptionalChildren(ISystemContext context) { }

        /// <summary>Reports the changes made since the last call to the server.</summary>
        public virtual void ClearChangeMasks(ISystemContext context, bool includeChildren)
        {
            if (includeChildren)
            {
                List<BaseInstanceState> children = new List<BaseInstanceState>();
                GetChildren(context, children);
                foreach (BaseInstanceState child in children) child.ClearChangeMasks(context, true);
            }
            NodeStateChangeMasks changes = ChangeMasks;
            if (changes == NodeStateChangeMasks.None) return;
            ChangeMasks = NodeStateChangeMasks.None;
            if (Server != null) Server.OnNodeChanged(this, changes);
        }

        /// <summary>Raises an event whose source is this node: the server delivers it to the notifiers above the node.</summary>
        public virtual void ReportEvent(ISystemContext context, BaseEventState e)
        {
            StandardServer server = Server ?? (context != null ? context.SystemHandle as StandardServer : null);
            if (server != null) server.ReportEvent(this, e);
        }

        /// <summary>Reads one attribute into value; attributes that the node class lacks give BadAttributeIdInvalid.</summary>
        public virtual ServiceResult ReadAttribute(ISystemContext context, uint attributeId, DataValue value)
        {
            switch (attributeId)
            {
                case Attributes.NodeId: value.Value = NodeId; break;
                case Attributes.NodeClass: value.Value = (int)NodeClass; break;
                case Attributes.BrowseName: value.Value = BrowseName; break;
                case Attributes.DisplayName: value.Value = DisplayName; break;
                case Attributes.Description: value.Value = Description; break;
                case Attributes.WriteMask: value.Value = (uint)WriteMask; break;
                case Attributes.UserWriteMask: value.Value = (uint)UserWriteMask; break;
                case Attributes.RolePermissions: case Attributes.UserRolePermissions:
                    RolePermissionTypeCollection permissions = attributeId == Attributes.RolePermissions ? RolePermissions : UserRolePermissions;
                    if (permissions == null) return new ServiceResult(StatusCodes.BadAttributeIdInvalid);
                    value.Value = permissions.Select(p => new ExtensionObject(DataTypeIds.RolePermissionType, p)).ToArray();
                    break;
                case Attributes.AccessRestrictions:
                    if (AccessRestrictions == null) return new ServiceResult(StatusCodes.BadAttributeIdInvalid);
                    value.Value = (ushort)AccessRestrictions.Value;
                    break;
                default: return new ServiceResult(StatusCodes.BadAttributeIdInvalid);
            }
            return ServiceResult.Good;
        }

        /// <summary>Writes one attribute that the node's write mask allows.</summary>
        public virtual ServiceResult WriteAttribute(ISystemContext context, uint attributeId, DataValue value)
        {
            switch (attributeId)
            {
                case Attributes.DisplayName:
                    if ((WriteMask & AttributeWriteMask.DisplayName) == 0) break;
                    DisplayName = value.Value as LocalizedText ?? new LocalizedText(value.Value as string);
                    return Changed(NodeStateChangeMasks.NonValue);
                case Attributes.Description:
                    if ((WriteMask & AttributeWriteMask.Description) == 0) break;
                    Description = value.Value as LocalizedText ?? new LocalizedText(value.Value as string);
                    return Changed(NodeStateChangeMasks.NonValue);
                // In this stub, BrowseName is never writable, whatever WriteMask holds, whereas
                // the stack's NodeState writes BrowseName when WriteMask has its bit.
                case Attributes.NodeId: case Attributes.NodeClass: case Attributes.BrowseName:
                case Attributes.WriteMask: case Attributes.UserWriteMask:
                    break;
                default:
                    if (!IsValidAttribute(context, attributeId)) return new ServiceResult(StatusCodes.BadAttributeIdInvalid);
                    break;
            }
            return new ServiceResult(StatusCodes.BadNotWritable);
        }

        protected ServiceResult Changed(NodeStateChangeMasks change)
        {
            ChangeMasks |= change;
            return ServiceResult.Good;
        }

        public bool IsValidAttribute(ISystemContext context, uint attributeId)
        {
            return ServiceResult.IsGood(ReadAttribute(context, attributeId, new DataValue()));
        }

        public override string ToString() { return Utils.Format("{0} ({1})", BrowseName, NodeId); }
    }

    /// <summary>A node that is an instance of a type: object, variable or method.</summary>
    public abstract class BaseInstanceState : NodeState
    {
        protected BaseInstanceState(NodeClass nodeClass, NodeState parent) : base(nodeClass) { Parent = parent; }

        public NodeState Parent { get; internal set; }
        public NodeId ReferenceTypeId { get; set; }
        public NodeId TypeDefinitionId { get; set; }
        public NodeId ModellingRuleId { get; set; }

        protected virtual NodeId GetDefaultTypeDefinitionId(NamespaceTable namespaceUris) { return null; }
        protected virtual NodeId GetDefaultReferenceTypeId() { return ReferenceTypeIds.HasComponent; }

        protected override void Initialize(ISystemContext context) { SetDefaults(context != null ? context.NamespaceUris : null); }

        /// <summary>Fills the type definition and the reference from the parent where the caller left them empty.</summary>
        internal void SetDefaults(NamespaceTable namespaceUris)
        {
            if (NodeId.IsNull(TypeDefinitionId)) TypeDefinitionId = GetDefaultTypeDefinitionId(namespaceUris);
            if (NodeId.IsNull(ReferenceTypeId)) ReferenceTypeId = GetDefaultReferenceTypeId();
        }
    }

    public class BaseObjectState : BaseInstanceState
    {
        public BaseObjectState(NodeState parent) : base(NodeClass.Object, parent) { }

        public byte EventNotifier { get; set; }

        protected override NodeId GetDefaultTypeDefinitionId(NamespaceTable namespaceUris) { return ObjectTypeIds.BaseObjectType; }

        public override ServiceResult ReadAttribute(ISystemContext context, uint attributeId, DataValue value)
        {
            if (attributeId != Attributes.EventNotifier) return base.ReadAttribute(context, attributeId, value);
            value.Value = EventNotifier;
            return ServiceResult.Good;
        }
    }

    public class FolderState : BaseObjectState
    {
        public FolderState(NodeState parent) : base(parent) { }

        protected override NodeId GetDefaultTypeDefinitionId(NamespaceTable namespaceUris) { return ObjectTypeIds.FolderType; }
        protected override NodeId GetDefaultReferenceTypeId() { return ReferenceTypeIds.Organizes; }
    }

    /// <summary>A variable: value with status and timestamp, data type, value rank and access levels.</summary>
    public abstract class BaseVariableState : BaseInstanceState
    {
        private object m_value;

        protected BaseVariableState(NodeState parent) : base(NodeClass.Variable, parent)
        {
            DataType = DataTypeIds.BaseDataType;
            ValueRank = ValueRanks.Any;
            AccessLevel = UserAccessLevel = AccessLevels.CurrentRead;
            MinimumSamplingInterval = -1;
            Timestamp = DateTime.UtcNow;
        }

        public object Value
        {
            get { return m_value; }
            set { m_value = value; ChangeMasks |= NodeStateChangeMasks.Value; }
        }

        public StatusCode StatusCode { get; set; }
        public DateTime Timestamp { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; }
        public IList<uint> ArrayDimensions { get; set; }
        public byte AccessLevel { get; set; }
        public byte UserAccessLevel { get; set; }
        public double MinimumSamplingInterval { get; set; }
        public bool Historizing { get; set; }

        /// <summary>Called on each read of the value; it may replace the value or fail the read.</summary>
        public NodeValueSimpleEventHandler OnSimpleReadValue;
        /// <summary>Called on each write of the value before it is stored; it may change the value or refuse it.</summary>
        public NodeValueSimpleEventHandler OnSimpleWriteValue;

        public override ServiceResult ReadAttribute(ISystemContext context, uint attributeId, DataValue value)
        {
            switch (attributeId)
            {
                case Attributes.Value:
                    // In this stub, the value is read whatever AccessLevel holds, whereas the
                    // stack's BaseVariableState returns BadNotReadable when CurrentRead is not set
                    // in AccessLevel.
                    object current = m_value;
                    if (OnSimpleReadValue != null)
                    {
                        ServiceResult result = OnSimpleReadValue(context, this, ref current);
                        if (ServiceResult.IsBad(result)) return result;
                    }
                    value.Value = Utils.Clone(current);
                    value.StatusCode = StatusCode;
                    value.SourceTimestamp = Timestamp;
                    break;
                case Attributes.DataType: value.Value = DataType; break;
                case Attributes.ValueRank: value.Value = ValueRank; break;
                case Attributes.ArrayDimensions: value.Value = ArrayDimensions != null ? ArrayDimensions.ToArray() : null; break;
                case Attributes.AccessLevel: value.Value = AccessLevel; break;
                case Attributes.UserAccessLevel: value.Value = UserAccessLevel; break;
                case Attributes.MinimumSamplingInterval: value.Value = MinimumSamplingInterval; break;
                case Attributes.Historizing: value.Value = Historizing; break;
                default: return base.ReadAttribute(context, attributeId, value);
            }
            return ServiceResult.Good;
        }

        public override ServiceResult WriteAttribute(ISystemContext context, uint attributeId, DataValue value)
        {
            if (attributeId == Attributes.Historizing && (WriteMask & AttributeWriteMask.Historizing) != 0)
            {
                Historizing = value.Value is bool && (bool)value.Value;
                return Changed(NodeStateChangeMasks.NonValue);
            }
            if (attributeId != Attributes.Value) return base.WriteAttribute(context, attributeId, value);
            // In this stub, the value is stored without looking at AccessLevel and without
            // checking it against DataType and ValueRank, whereas the stack's BaseVariableState
            // returns BadNotWritable when CurrentWrite is not set and BadTypeMismatch for a value
            // of another type.
            object newValue = Utils.Clone(value.Value);
            if (OnSimpleWriteValue != null)
            {
                ServiceResult result = OnSimpleWriteValue(context, this, ref newValue);
                if (ServiceResult.IsBad(result)) return result;
            }
            Value = newValue;
            StatusCode = value.StatusCode;
            Timestamp = value.SourceTimestamp != DateTime.MinValue ? value.SourceTimestamp : DateTime.UtcNow;
            return ServiceResult.Good;
        }
    }

    public class BaseDataVariableState : BaseVariableState
    {
        public BaseDataVariableState(NodeState parent) : base(parent) { }

        protected override NodeId GetDefaultTypeDefinitionId(NamespaceTable namespaceUris) { return VariableTypeIds.BaseDataVariableType; }
    }

    /// <summary>A data variable whose value has the .NET type T; the data type and value rank follow from T.</summary>
    public class BaseDataVariableState<T> : BaseDataVariableState
    {
        public BaseDataVariableState(NodeState parent) : base(parent) { NodeStates.SetDataType(this, typeof(T)); }

        public new T Value { get { return NodeStates.Cast<T>(base.Value); } set { base.Value = value; } }
    }

    public class PropertyState : BaseVariableState
    {
        public PropertyState(NodeState parent) : base(parent) { }

        protected override NodeId GetDefaultTypeDefinitionId(NamespaceTable namespaceUris) { return VariableTypeIds.PropertyType; }
        protected override NodeId GetDefaultReferenceTypeId() { return ReferenceTypeIds.HasProperty; }
    }

    public class PropertyState<T> : PropertyState
    {
        public PropertyState(NodeState parent) : base(parent) { NodeStates.SetDataType(this, typeof(T)); }

        public new T Value { get { return NodeStates.Cast<T>(base.Value); } set { base.Value = value; } }
    }

    /// <summary>A method with its input and output arguments; OnCallMethod or an override of Call does its work.</summary>
    public class MethodState : BaseInstanceState
    {
        private PropertyState<Argument[]> m_inputArguments;
        private PropertyState<Argument[]> m_outputArguments;

        public MethodState(NodeState parent) : base(NodeClass.Method, parent) { Executable = UserExecutable = true; }

        public bool Executable { get; set; }
        public bool UserExecutable { get; set; }
        public GenericMethodCalledEventHandler OnCallMethod;

        public PropertyState<Argument[]> InputArguments
        {
            get { return m_inputArguments; }
            set { m_inputArguments = SetArguments(m_inputArguments, value, "InputArguments"); }
        }

        public PropertyState<Argument[]> OutputArguments
        {
            get { return m_outputArguments; }
            set { m_outputArguments = SetArguments(m_outputArguments, value, "OutputArguments"); }
        }

        private PropertyState<Argument[]> SetArguments(PropertyState<Argument[]> old, PropertyState<Argument[]> value, string name)
        {
            if (old != null) RemoveChild(old);
            if (value != null)
            {
                if (value.BrowseName == null) value.BrowseName = new QualifiedName(name);
                if (value.DisplayName == null) value.DisplayName = new LocalizedText(name);
                value.DataType = DataTypeIds.Argument;
                value.ValueRank = ValueRanks.OneDimension;
                AddChild(value);
            }
            return value;
        }

        protected override BaseInstanceState FindChild(ISystemContext context, QualifiedName browseName, bool createOrReplace, BaseInstanceState replacement)
        {
            if (!QualifiedName.IsNull(browseName) && browseName.NamespaceIndex == 0 && createOrReplace)
            {
                if (browseName.Name == "InputArguments" && InputArguments == null) InputArguments = replacement as PropertyState<Argument[]> ?? new PropertyState<Argument[]>(this);
                if (browseName.Name == "OutputArguments" && OutputArguments == null) OutputArguments = replacement as PropertyState<Argument[]> ?? new PropertyState<Argument[]>(this);
            }
            return base.FindChild(context, browseName, false, null);
        }

        public override ServiceResult ReadAttribute(ISystemContext context, uint attributeId, DataValue value)
        {
            if (attributeId == Attributes.Executable) value.Value = Executable;
            else if (attributeId == Attributes.UserExecutable) value.Value = UserExecutable;
            else return base.ReadAttribute(context, attributeId, value);
            return ServiceResult.Good;
        }

        /// <summary>Checks the arguments against InputArguments, calls the method and returns its outputs.</summary>
        public virtual ServiceResult Call(ISystemContext context, NodeId objectId, IList<Variant> inputArguments, IList<ServiceResult> argumentErrors, IList<Variant> outputArguments)
        {
            Argument[] expected = m_inputArguments != null ? m_inputArguments.Value ?? new Argument[0] : new Argument[0];
            if (inputArguments.Count < expected.Length) return new ServiceResult(StatusCodes.BadArgumentsMissing);
            if (inputArguments.Count > expected.Length) return new ServiceResult(StatusCodes.BadTooManyArguments);
            bool failed = false;
            List<object> inputs = new List<object>();
            for (int ii = 0; ii < expected.Length; ii++)
            {
                bool matches = Server == null || Server.IsValueOfType(inputArguments[ii].Value, expected[ii].DataType, expected[ii].ValueRank);
                argumentErrors.Add(matches ? ServiceResult.Good : new ServiceResult(StatusCodes.BadTypeMismatch));
                failed |= !matches;
                inputs.Add(inputArguments[ii].Value);
            }
            if (failed) return new ServiceResult(StatusCodes.BadInvalidArgument);
            List<object> outputs = new List<object>();
            int outputCount = m_outputArguments != null && m_outputArguments.Value != null ? m_outputArguments.Value.Length : 0;
            for (int ii = 0; ii < outputCount; ii++) outputs.Add(null);
            ServiceResult result = Call(context, objectId, inputs, outputs);
            foreach (object output in outputs) outputArguments.Add(new Variant(output));
            return result ?? ServiceResult.Good;
        }

        protected virtual ServiceResult Call(ISystemContext context, NodeId objectId, IList<object> inputArguments, IList<object> outputArguments)
        {
            if (OnCallMethod == null) return new ServiceResult(StatusCodes.BadNotImplemented);
            return OnCallMethod(context, this, inputArguments, outputArguments);
        }
    }

    /// <summary>An event: its standard fields are property children, so select clauses find them by browse path.</summary>
    public class BaseEventState : BaseObjectState
    {
        public BaseEventState(NodeState parent) : base(parent)
        {
            EventId = Field<byte[]>("EventId"); EventType = Field<NodeId>("EventType"); SourceNode = Field<NodeId>("SourceNode");
            SourceName = Field<string>("SourceName"); Time = Field<DateTime>("Time"); ReceiveTime = Field<DateTime>("ReceiveTime");
            Message = Field<LocalizedText>("Message"); Severity = Field<ushort>("Severity");
        }

        public PropertyState<byte[]> EventId { get; private set; }
        public PropertyState<NodeId> EventType { get; private set; }
        public PropertyState<NodeId> SourceNode { get; private set; }
        public PropertyState<string> SourceName { get; private set; }
        public PropertyState<DateTime> Time { get; private set; }
        public PropertyState<DateTime> ReceiveTime { get; private set; }
        public PropertyState<LocalizedText> Message { get; private set; }
        public PropertyState<ushort> Severity { get; private set; }

        protected override NodeId GetDefaultTypeDefinitionId(NamespaceTable namespaceUris) { return ObjectTypeIds.BaseEventType; }

        private PropertyState<T> Field<T>(string name)
        {
            PropertyState<T> field = new PropertyState<T>(this) { BrowseName = new QualifiedName(name), DisplayName = new LocalizedText(name) };
            AddChild(field);
            return field;
        }

        /// <summary>Fills the standard fields for an event from source.</summary>
        public void Initialize(ISystemContext context, NodeState source, EventSeverity severity, LocalizedText message)
        {
            SetDefaults(context != null ? context.NamespaceUris : null);
            EventId.Value = Guid.NewGuid().ToByteArray();
            EventType.Value = TypeDefinitionId;
            SourceNode.Value = source != null ? source.NodeId : null;
            SourceName.Value = source != null && source.BrowseName != null ? source.BrowseName.Name : null;
            Time.Value = ReceiveTime.Value = DateTime.UtcNow;
            Message.Value = message;
            Severity.Value = (ushort)severity;
        }
    }

    /// <summary>A type node; SuperTypeId places it in its hierarchy.</summary>
    public abstract class BaseTypeState : NodeState
    {
        protected BaseTypeState(NodeClass nodeClass) : base(nodeClass) { }

        public NodeId SuperTypeId { get; set; }
        public bool IsAbstract { get; set; }

        public override ServiceResult ReadAttribute(ISystemContext context, uint attributeId, DataValue value)
        {
            if (attributeId != Attributes.IsAbstract) return base.ReadAttribute(context, attributeId, value);
            value.Value = IsAbstract;
            return ServiceResult.Good;
        }
    }

    public class BaseObjectTypeState : BaseTypeState
    {
        public BaseObjectTypeState() : base(NodeClass.ObjectType) { }
    }

    public class BaseVariableTypeState : BaseTypeState
    {
        public BaseVariableTypeState() : base(NodeClass.VariableType) { DataType = DataTypeIds.BaseDataType; ValueRank = ValueRanks.Any; }

        public object Value { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; }
        public IList<uint> ArrayDimensions { get; set; }

        public override ServiceResult ReadAttribute(ISystemContext context, uint attributeId, DataValue value)
        {
            switch (attributeId)
            {
                case Attributes.Value: value.Value = Utils.Clone(Value); break;
                case Attributes.DataType: value.Value = DataType; break;
                case Attributes.ValueRank: value.Value = ValueRank; break;
                case Attributes.ArrayDimensions: value.Value = ArrayDimensions != null ? ArrayDimensions.ToArray() : null; break;
                default: return base.ReadAttribute(context, attributeId, value);
            }
            return ServiceResult.Good;
        }
    }

    public class DataTypeState : BaseTypeState
    {
        public DataTypeState() : base(NodeClass.DataType) { }

        /// <summary>A StructureDefinition or EnumDefinition in an ExtensionObject.</summary>
        public ExtensionObject DataTypeDefinition { get; set; }

        public override ServiceResult ReadAttribute(ISystemContext context, uint attributeId, DataValue value)
        {
            if (attributeId != Attributes.DataTypeDefinition) return base.ReadAttribute(context, attributeId, value);
            if (DataTypeDefinition == null) return new ServiceResult(StatusCodes.BadAttributeIdInvalid);
            value.Value = DataTypeDefinition;
            return ServiceResult.Good;
        }
    }

    public class ReferenceTypeState : BaseTypeState
    {
        public ReferenceTypeState() : base(NodeClass.ReferenceType) { }

        public LocalizedText InverseName { get; set; }
        public bool Symmetric { get; set; }

        public override ServiceResult ReadAttribute(ISystemContext context, uint attributeId, DataValue value)
        {
            if (attributeId == Attributes.InverseName) value.Value = InverseName;
            else if (attributeId == Attributes.Symmetric) value.Value = Symmetric;
            else return base.ReadAttribute(context, attributeId, value);
            return ServiceResult.Good;
        }
    }

    internal static class NodeStates
    {
        internal static void SetDataType(BaseVariableState variable, Type type)
        {
            bool isArray = type.IsArray && type != typeof(byte[]);
            Type elementType = isArray ? type.GetElementType() : type;
            BuiltInType builtInType = TypeInfo.GetBuiltInType(elementType);
            if (elementType == typeof(Argument)) variable.DataType = DataTypeIds.Argument;
            else if (elementType.IsEnum) variable.DataType = DataTypeIds.Enumeration;
            else if (builtInType != BuiltInType.Null) variable.DataType = new NodeId((uint)builtInType);
            variable.ValueRank = isArray ? ValueRanks.OneDimension : ValueRanks.Scalar;
        }

        internal static T Cast<T>(object value)
        {
            if (value is T) return (T)value;
            if (value == null) return default(T);
            if (typeof(T).IsEnum) return (T)Enum.ToObject(typeof(T), value);
            ExtensionObject extension = value as ExtensionObject;
            if (extension != null && extension.Body is T) return (T)extension.Body;
            Array array = value as Array;
            if (array != null && typeof(T).IsArray)
            {
                Type elementType = typeof(T).GetElementType();
                Array converted = Array.CreateInstance(elementType, array.Length);
                MethodInfo cast = typeof(NodeStates).GetMethod("Cast", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(elementType);
                for (int ii = 0; ii < array.Length; ii++) converted.SetValue(cast.Invoke(null, new[] { array.GetValue(ii) }), ii);
                return (T)(object)converted;
            }
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
