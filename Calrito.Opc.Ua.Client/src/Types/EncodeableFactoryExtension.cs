using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Types
{
    /// <summary>
    /// The type system that a factory's complex type registrations belong to. A factory holds one.
    /// </summary>
    public class Domain
    {
    }

    /// <summary>
    /// Keeps, beside an encodeable factory, the metadata of the complex types that a session
    /// loaded from its server and the supertypes of the server's data types.
    /// </summary>
    public static class EncodeableFactoryExtension
    {
        private static readonly ConditionalWeakTable<IEncodeableFactory, Registry> s_registries = new ConditionalWeakTable<IEncodeableFactory, Registry>();

        /// <summary>
        /// The data type hierarchy known to the factory (empty when nothing was loaded).
        /// </summary>
        public static ITypeTable GetTypeTable(this IEncodeableFactory factory, Domain domain)
        {
            return factory != null ? s_registries.GetOrCreateValue(factory) : new Registry();
        }

        /// <summary>
        /// The metadata of a complex type, found by its data type id or one of its encoding ids;
        /// null when the factory does not know it.
        /// </summary>
        public static BaseComplexTypeInfo GetComplexTypeInfo(this IEncodeableFactory factory, ExpandedNodeId typeId, Domain domain)
        {
            Registry registry;
            BaseComplexTypeInfo info = null;
            if (factory != null && !NodeId.IsNull(typeId) && s_registries.TryGetValue(factory, out registry))
            {
                lock (registry)
                {
                    registry.Types.TryGetValue(typeId, out info);
                }
            }

            return info;
        }

        /// <summary>
        /// Registers a complex type under its data type and encoding ids (as given and in their
        /// absolute form), with the CLR type that holds its values.
        /// </summary>
        internal static void AddComplexTypeInfo(this IEncodeableFactory factory, BaseComplexTypeInfo info, Type systemType, NamespaceTable namespaceUris)
        {
            Registry registry = s_registries.GetOrCreateValue(factory);
            lock (registry)
            {
                foreach (ExpandedNodeId id in new[] { info.TypeId, info.BinaryEncoding, info.XmlEncoding })
                {
                    if (NodeId.IsNull(id))
                    {
                        continue;
                    }

                    NodeId localId = ExpandedNodeId.ToNodeId(id, namespaceUris);
                    foreach (ExpandedNodeId form in new[] { id, new ExpandedNodeId(localId), NodeId.ToExpandedNodeId(localId, namespaceUris) })
                    {
                        registry.Types[form] = info;
                        factory.AddEncodeableType(form, systemType);
                    }
                }
            }
        }

        /// <summary>
        /// Records the supertype of a data type.
        /// </summary>
        internal static void AddSuperType(this IEncodeableFactory factory, NodeId typeId, NodeId superTypeId)
        {
            Registry registry = s_registries.GetOrCreateValue(factory);
            lock (registry)
            {
                registry.SuperTypes[typeId] = superTypeId;
            }
        }

        private class Registry : ITypeTable
        {
            internal readonly Dictionary<ExpandedNodeId, BaseComplexTypeInfo> Types = new Dictionary<ExpandedNodeId, BaseComplexTypeInfo>();
            internal readonly Dictionary<NodeId, NodeId> SuperTypes = new Dictionary<NodeId, NodeId>();

            public NodeId FindSuperType(NodeId typeId)
            {
                NodeId superTypeId;
                lock (this)
                {
                    return typeId != null && SuperTypes.TryGetValue(typeId, out superTypeId) ? superTypeId : null;
                }
            }
        }
    }
}
