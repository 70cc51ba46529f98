// Stand-in for the OPC UA stack (Opc.Ua): NodeState.Initialize(context, initializationString), which loads a node
// and its children from the encoded form that generated node classes carry: the OPC UA binary encoding in base64,
// or the OPC UA XML encoding. Values are read with the stack's BinaryDecoder and XmlDecoder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Opc.Ua
{
    public abstract partial class NodeState
    {
        /// <summary>
        /// Loads the attributes and children of this node from its initialization string: base64 binary, or XML when it
        /// starts with '&lt;'. What the caller already set (node id, browse name, type) stays. Each child is found or
        /// made through FindChild, so generated classes get their typed children; its node id comes from this node.
        /// </summary>
        protected void Initialize(ISystemContext context, string initializationString)
        {
            NamespaceTable namespaceUris = context != null && context.NamespaceUris != null ? context.NamespaceUris : new NamespaceTable();
            ServiceMessageContext messageContext = new ServiceMessageContext { NamespaceUris = namespaceUris };
            if (context != null && context.EncodeableFactory != null) messageContext.Factory = context.EncodeableFactory;
            EncodedNode node = initializationString.TrimStart().StartsWith("<", StringComparison.Ordinal)
                ? EncodedNode.FromXml(initializationString, messageContext)
                : EncodedNode.FromBinary(Convert.FromBase64String(initializationString), messageContext);
            node.ApplyTo(context, this);
        }

        /// <summary>A node as its initialization string gives it, with its namespaces mapped to the context's table.</summary>
        private class EncodedNode
        {
            // The bits of the binary attribute mask that the encoded nodes carry.
            private const uint AccessLevelBit = 0x1, BrowseNameBit = 0x4, DataTypeBit = 0x10, ExecutableBit = 0x100, NodeClassBit = 0x2000,
                NodeIdBit = 0x4000, UserAccessLevelBit = 0x10000, UserExecutableBit = 0x20000, ValueRankBit = 0x80000, ValueBit = 0x200000,
                TypeDefinitionIdBit = 0x800000, NumericIdBit = 0x2000000, ReferenceTypeIdBit = 0x8000000;
            private const uint KnownBits = AccessLevelBit | BrowseNameBit | DataTypeBit | ExecutableBit | NodeClassBit | NodeIdBit | UserAccessLevelBit
                | UserExecutableBit | ValueRankBit | ValueBit | TypeDefinitionIdBit | NumericIdBit | ReferenceTypeIdBit;

            private NodeClass NodeClass;
            private QualifiedName BrowseName;
            private NodeId ReferenceTypeId, TypeDefinitionId, DataType;
            private bool HasValue;
            private object Value;
            private int? ValueRank;
            private byte? AccessLevel, UserAccessLevel;
            private bool? Executable, UserExecutable;
            private readonly List<EncodedNode> Children = new List<EncodedNode>();

            /// <summary>Binary: the namespace and server tables, then the node: an attribute mask, the attributes it names, references, children.</summary>
            internal static EncodedNode FromBinary(byte[] buffer, ServiceMessageContext context)
            {
                BinaryDecoder decoder = new BinaryDecoder(buffer, context);
                ushort[] map = MapNamespaces(decoder.ReadStringArray(null), context.NamespaceUris);
                decoder.ReadStringArray(null);
                return ReadBinary(decoder, map);
            }

            private static EncodedNode ReadBinary(BinaryDecoder decoder, ushort[] map)
            {
                uint mask = decoder.ReadUInt32(null);
                // Any mask bit outside KnownBits fails the whole load in this stub with
                // BadDecodingError, whereas the stack's binary node loader also reads the other
                // attributes it can save, not only the ones listed here.
                if ((mask & ~KnownBits) != 0) throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Unsupported attributes 0x{0:X8} in an initialization string.", mask & ~KnownBits);
                EncodedNode node = new EncodedNode();
                if ((mask & NodeClassBit) != 0) node.NodeClass = (NodeClass)decoder.ReadInt32(null);
                if ((mask & BrowseNameBit) != 0) node.BrowseName = Map(decoder.ReadQualifiedName(null), map);
                if ((mask & NodeIdBit) != 0) decoder.ReadNodeId(null);
                if ((mask & ReferenceTypeIdBit) != 0) node.ReferenceTypeId = Map(decoder.ReadNodeId(null), map);
                if ((mask & TypeDefinitionIdBit) != 0) node.TypeDefinitionId = Map(decoder.ReadNodeId(null), map);
                if ((mask & NumericIdBit) != 0) decoder.ReadUInt32(null);
                if ((mask & ValueBit) != 0) { node.HasValue = true; node.Value = decoder.ReadVariant(null).Value; }
                if ((mask & DataTypeBit) != 0) node.DataType = Map(decoder.ReadNodeId(null), map);
                if ((mask & ValueRankBit) != 0) node.ValueRank = decoder.ReadInt32(null);
                if ((mask & AccessLevelBit) != 0) node.AccessLevel = decoder.ReadByte(null);
                if ((mask & UserAccessLevelBit) != 0) node.UserAccessLevel = decoder.ReadByte(null);
                if ((mask & ExecutableBit) != 0) node.Executable = decoder.ReadBoolean(null);
                if ((mask & UserExecutableBit) != 0) node.UserExecutable = decoder.ReadBoolean(null);
                // A node or child that carries references fails to load in this stub, whereas the
                // stack's NodeState reads the encoded references and adds them to the node it
                // loads.
                if (decoder.ReadInt32(null) > 0) throw new ServiceResultException(StatusCodes.BadDecodingError, "References in an initialization string are not supported.");
                int count = decoder.ReadInt32(null);
                for (int ii = 0; ii < count; ii++) node.Children.Add(ReadBinary(decoder, map));
                return node;
            }

            /// <summary>XML: the attributes are elements of the UA types namespace; any other element is a child node named by its browse name.</summary>
            internal static EncodedNode FromXml(string text, ServiceMessageContext context)
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(text);
                List<string> uris = new List<string>();
                XmlElement table = document.DocumentElement["NamespaceUris", Namespaces.OpcUaXsd];
                if (table != null) foreach (XmlElement uri in table.ChildNodes.OfType<XmlElement>()) uris.Add(uri.InnerText);
                return ReadXml(document.DocumentElement, context, MapNamespaces(uris, context.NamespaceUris));
            }

            private static EncodedNode ReadXml(XmlElement element, ServiceMessageContext context, ushort[] map)
            {
                EncodedNode node = new EncodedNode();
                foreach (XmlElement field in element.ChildNodes.OfType<XmlElement>())
                {
                    if (field.NamespaceURI != Namespaces.OpcUaXsd) { node.Children.Add(ReadXml(field, context, map)); continue; }
                    XmlDecoder decoder = FieldDecoder(field, context);
                    string name = field.LocalName;
                    switch (name)
                    {
                        case "NodeClass": node.NodeClass = (NodeClass)int.Parse(field.InnerText.Substring(field.InnerText.LastIndexOf('_') + 1), CultureInfo.InvariantCulture); break;
                        case "BrowseName": node.BrowseName = Map(decoder.ReadQualifiedName(name), map); break;
                        case "ReferenceTypeId": node.ReferenceTypeId = Map(decoder.ReadNodeId(name), map); break;
                        case "TypeDefinitionId": node.TypeDefinitionId = Map(decoder.ReadNodeId(name), map); break;
                        case "Value": node.HasValue = true; node.Value = decoder.ReadVariant(name).Value; break;
                        case "DataType": node.DataType = Map(decoder.ReadNodeId(name), map); break;
                        case "ValueRank": node.ValueRank = decoder.ReadInt32(name); break;
                        case "AccessLevel": node.AccessLevel = decoder.ReadByte(name); break;
                        case "UserAccessLevel": node.UserAccessLevel = decoder.ReadByte(name); break;
                        case "Executable": node.Executable = decoder.ReadBoolean(name); break;
                        case "UserExecutable": node.UserExecutable = decoder.ReadBoolean(name); break;
                        case "NamespaceUris": case "NodeId": case "NumericId": break;
                        default: throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Unsupported attribute {0} in an initialization string.", name);
                    }
                }
                return node;
            }

            /// <summary>A decoder whose next field is the given element.</summary>
            private static XmlDecoder FieldDecoder(XmlElement field, ServiceMessageContext context)
            {
                XmlElement parent = field.OwnerDocument.CreateElement("Field", Namespaces.OpcUaXsd);
                parent.AppendChild(field.CloneNode(true));
                return new XmlDecoder(parent, context);
            }

            /// <summary>Index i of the encoded table is namespace i + 1 there; each gets its index in the context's table.</summary>
            private static ushort[] MapNamespaces(IList<string> uris, NamespaceTable namespaceUris)
            {
                ushort[] map = new ushort[(uris != null ? uris.Count : 0) + 1];
                for (int ii = 1; ii < map.Length; ii++) map[ii] = namespaceUris.GetIndexOrAppend(uris[ii - 1]);
                return map;
            }

            private static NodeId Map(NodeId id, ushort[] map)
            {
                if (NodeId.IsNull(id) || id.NamespaceIndex == 0) return id;
                if (id.NamespaceIndex >= map.Length) throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Namespace index {0} is not in the initialization string's table.", id.NamespaceIndex);
                return new NodeId(id.Identifier, map[id.NamespaceIndex]);
            }

            private static QualifiedName Map(QualifiedName name, ushort[] map)
            {
                if (name == null || name.NamespaceIndex == 0) return name;
                if (name.NamespaceIndex >= map.Length) throw ServiceResultException.Create(StatusCodes.BadDecodingError, "Namespace index {0} is not in the initialization string's table.", name.NamespaceIndex);
                return new QualifiedName(name.Name, map[name.NamespaceIndex]);
            }

            /// <summary>Sets what the target lacks, then loads each child into the one FindChild gives, or into a new plain node.</summary>
            internal void ApplyTo(ISystemContext context, NodeState target)
            {
                if (target.BrowseName == null) target.BrowseName = BrowseName;
                BaseInstanceState instance = target as BaseInstanceState;
                if (instance != null)
                {
                    if (NodeId.IsNull(instance.ReferenceTypeId)) instance.ReferenceTypeId = ReferenceTypeId;
                    if (NodeId.IsNull(instance.TypeDefinitionId)) instance.TypeDefinitionId = TypeDefinitionId;
                }
                BaseVariableState variable = target as BaseVariableState;
                if (variable != null)
                {
                    if (HasValue) variable.Value = Value;
                    if (DataType != null) variable.DataType = DataType;
                    if (ValueRank.HasValue) variable.ValueRank = ValueRank.Value;
                    if (AccessLevel.HasValue) variable.AccessLevel = AccessLevel.Value;
                    if (UserAccessLevel.HasValue) variable.UserAccessLevel = UserAccessLevel.Value;
                }
                MethodState method = target as MethodState;
                if (method != null)
                {
                    if (Executable.HasValue) method.Executable = Executable.Value;
                    if (UserExecutable.HasValue) method.UserExecutable = UserExecutable.Value;
                }
                foreach (EncodedNode encoded in Children)
                {
                    BaseInstanceState child = target.FindChild(context, encoded.BrowseName, true, null);
                    if (child == null)
                    {
                        child = encoded.NodeClass == NodeClass.Method ? new MethodState(target)
                            : encoded.NodeClass == NodeClass.Object ? new BaseObjectState(target)
                            : encoded.ReferenceTypeId == ReferenceTypeIds.HasProperty ? (BaseInstanceState)new PropertyState(target) : new BaseDataVariableState(target);
                        child.BrowseName = encoded.BrowseName;
                        target.AddChild(child);
                    }
                    encoded.ApplyTo(context, child);
                }
            }
        }
    }
}
