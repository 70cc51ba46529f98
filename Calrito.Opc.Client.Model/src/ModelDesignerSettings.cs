/*
 * Resolves the node ids of a server's model designer object and its methods by browsing from the
 * Server object, so callers can invoke those methods by id. The root object is found first by its
 * browse name in the model designer namespace, and each method is then looked up by name under
 * that root. The session constructor resolves every id, while InitializeResetAddressSpace and
 * InitializeImport resolve only the root and one method each. A null id means the server exposes
 * no such node or the lookup failed; no error is reported to the caller.
 */
using Calrito.Opc.Ua.Toolkit;
using Calrito.Opc.Ua.Toolkit.Client;
using System;

namespace Calrito.Opc.Client.Model
{
    /// <summary>
    /// Model designer settings class, which locates the model designer object and methods of a connected server
    /// </summary>
    public class ModelDesignerSettings
    {
        // Node id of the Server object
        private const uint ServerObjectId = 2253;

        /// <summary>
        /// Browse names are matched as qualified names, so each name here only resolves together
        /// with the index this URI has in the connected server's namespace table. These fields are
        /// static and not readonly, so a change to one affects the lookups of every instance.
        /// </summary>
        protected static string _modelNamespaceUri = "http://opcfoundation.org/UA/ModelDesigner/";
        protected static string _modelRootName = "ModelDesigner";
        protected static string _modelExportMethodName = "ExportNodeSetMethod";
        protected static string _modelImportMethodName = "ImportNodeSetMethod";
        protected static string _modelAddNamespaceMethodName = "AddNamespaceMethod";
        protected static string _modelModifyNamespaceMethodName = "ModifyNamespaceMethod";
        protected static string _modelCreateInstanceMethodName = "CreateInstanceMethod";
        protected static string _modelResetAddressSpaceMethodName = "ResetAddressSpaceMethod";
        protected static string _modelRemoveNodeMethodName = "RemoveNodeMethod";
        protected static string _modelCreateReferenceTypeMethodName = "CreateReferenceTypeMethod";
        protected static string _modelCreateObjectTypeMethodName = "CreateObjectTypeMethod";
        protected static string _modelCreateVariableTypeMethodName = "CreateVariableTypeMethod";
        protected static string _modelAddReferenceMethodName = "AddReferenceMethod";
        protected static string _modelRemoveReferenceMethodName = "RemoveReferenceMethod";
        protected static string _modelMoveNodeMethodName = "MoveNodeMethod";
        protected static string _modelGetExtensionsMethodName = "GetExtensionsMethod";
        protected static string _modelSetExtensionsMethodName = "SetExtensionsMethod";
        protected static string _modelModifyAttributesMethodName = "ModifyAttributesMethod";
        protected static string _modelCreateMethodMethodName = "CreateMethodMethod";
        protected static string _modelClearValueMethodName = "ClearValueMethod";

        /// <summary>
        /// Each id stays null until an Initialize call finds its node; the setters are private, so
        /// only this class fills them.
        /// </summary>
        public NodeId RootId { get;private set; }
        public NodeId ExportMethodId { get; private set; }
        public NodeId ImportMethodId { get; private set; }
        public NodeId AddNamespaceMethodId { get; private set; }
        public NodeId ModifyNamespaceMethodId { get; private set; }
        public NodeId CreateInstanceMethodId { get; private set; }
        public NodeId ResetAddressSpaceMethodId { get; private set; }
        public NodeId RemoveNodeMethodId { get; private set; }
        public NodeId CreateReferenceTypeMethodId { get; private set; }
        public NodeId CreateObjectTypeMethodId { get; private set; }
        public NodeId CreateVariableTypeMethodId { get; private set; }
        public NodeId AddReferenceMethodId { get; private set; }
        public NodeId RemoveReferenceMethodId { get; private set; }
        public NodeId MoveNodeMethodId { get; private set; }
        public NodeId GetExtensionsMethodId { get; private set; }
        public NodeId SetExtensionsMethodId { get; private set; }
        public NodeId ModifyAttributesMethodId { get; private set; }
        public NodeId CreateMethodMethodId { get; private set; }
        public NodeId ClearValueMethodId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the ModelDesignerSettings class
        /// </summary>
        public ModelDesignerSettings()
        {
        }

        /// <summary>
        /// Constructor for connected mode
        /// </summary>
        /// <param name="session">The connection information for the UA platform</param>
		public ModelDesignerSettings(Session session)
        {
            // Runs the full lookup; if the server lacks the model designer namespace or root
            // object, every id stays null.
            InitializeAll(session);
        }

        /// <summary>
        /// Initialize just the reset address space operation to check if server supports the model designer. 
        /// </summary>
        /// <param name="session">The connection information for the UA platform</param>
        public void InitializeResetAddressSpace(Session session)
        {
            // Lookup failures inside GetNodeIdForOpcQualifiedPath are already turned into null
            // there, so this catch only swallows errors from the namespace table or id
            // construction, leaving the ids as they were.
            try
            {
                // The index comes from the session's namespace table, and -1 means the URI is not
                // in it. For a table of the base UA URI, an application URI and then this URI, the
                // index is 2.
                int index = session.NamespaceUris.IndexOf(_modelNamespaceUri);

                //model designer is not supported
                if (index < 0)
                {
                    return;
                }

                // QualifiedName takes the namespace index as a ushort, and the check above
                // guarantees the value is not negative.
                ushort idx = (ushort)index;

                // The root is looked up under the Server object by the name ModelDesigner in that
                // namespace; with index 2 this is the browse name 2:ModelDesigner.
                RootId = GetNodeIdForOpcQualifiedPath(session, new NodeId((ExpandedNodeId)ServerObjectId), new QualifiedName(_modelRootName, idx));

                // Without the root no method can be resolved, so the method id is left unchanged.
                if (RootId == null)
                {
                    return;
                }

                // Only RootId and ResetAddressSpaceMethodId are assigned; ids set by an earlier
                // call on the same instance keep their values.
                ResetAddressSpaceMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelResetAddressSpaceMethodName, idx));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Initialize just the import operation to check if server supports the model designer. 
        /// </summary>
        /// <param name="session">The connection information for the UA platform</param>
        public void InitializeImport(Session session)
        {
            // Same sequence as InitializeResetAddressSpace, with the import method as the only one
            // resolved.
            try
            {
                int index = session.NamespaceUris.IndexOf(_modelNamespaceUri);

                //model designer is not supported
                if (index < 0)
                {
                    return;
                }

                ushort idx = (ushort)index;

                RootId = GetNodeIdForOpcQualifiedPath(session, new NodeId((ExpandedNodeId)ServerObjectId), new QualifiedName(_modelRootName, idx));

                if (RootId == null)
                {
                    return;
                }

                // A server that has the root but no import method leaves ImportMethodId null.
                ImportMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelImportMethodName, idx));
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Initialize all methods and object id.
        /// </summary>
        private void InitializeAll(Session session)
        {
            // This runs only from the session constructor, so an exception part way through keeps
            // the ids already assigned and leaves every later one null.
            try
            {
                int index = session.NamespaceUris.IndexOf(_modelNamespaceUri);

                //model designer is not supported
                if (index < 0)
                {
                    return;
                }

                ushort idx = (ushort)index;

                RootId = GetNodeIdForOpcQualifiedPath(session, new NodeId((ExpandedNodeId)ServerObjectId), new QualifiedName(_modelRootName, idx));

                if (RootId == null)
                {
                    return;
                }

                // Each method is searched under the same root with the same namespace index; a
                // method the server lacks just yields null and the remaining lookups still run,
                // because GetNodeIdForOpcQualifiedPath returns null instead of throwing.
                ExportMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelExportMethodName, idx));
                ImportMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelImportMethodName, idx));

                //connected mode
                AddNamespaceMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelAddNamespaceMethodName, idx));
                ModifyNamespaceMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelModifyNamespaceMethodName, idx));
                CreateInstanceMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelCreateInstanceMethodName, idx));
                ResetAddressSpaceMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelResetAddressSpaceMethodName, idx));
                RemoveNodeMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelRemoveNodeMethodName, idx));
                CreateReferenceTypeMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelCreateReferenceTypeMethodName, idx));
                CreateObjectTypeMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelCreateObjectTypeMethodName, idx));
                CreateVariableTypeMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelCreateVariableTypeMethodName, idx));
                AddReferenceMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelAddReferenceMethodName, idx));
                RemoveReferenceMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelRemoveReferenceMethodName, idx));
                MoveNodeMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelMoveNodeMethodName, idx));
                GetExtensionsMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelGetExtensionsMethodName, idx));
                SetExtensionsMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelSetExtensionsMethodName, idx));
                ModifyAttributesMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelModifyAttributesMethodName, idx));
                CreateMethodMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelCreateMethodMethodName, idx));
                ClearValueMethodId = GetNodeIdForOpcQualifiedPath(session, RootId, new QualifiedName(_modelClearValueMethodName, idx));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Get the node id for a node based on a qualified path
        /// </summary>
        /// <param name="session">The connection information for the UA platform</param>
        /// <param name="sourceId">Node id of the source object</param>
        /// <param name="qualifiedName">Qualified name of the target object</param>
        /// <returns>The Node Id for the object or null</returns>
        private NodeId GetNodeIdForOpcQualifiedPath(Session session, NodeId sourceId, QualifiedName qualifiedName)
        {
            try
            {
                // The browse path has a single step, so the target is found by one step from
                // sourceId matching this qualified name.
                var pathNames = new System.Collections.Generic.List<QualifiedName>();
                pathNames.Add(qualifiedName);
                System.Collections.Generic.IList<NodeId> nodeIds = session.TranslateBrowsePathToNodeIds(sourceId, pathNames);

                if (nodeIds != null && nodeIds.Count > 0)
                {
                    // If several nodes match, only the first returned id is used.
                    return nodeIds[0];
                }

                // Reached when the call returns null or an empty list, meaning no node matched.
                return null;
            }
            catch (Exception ex)
            {
                // Any exception during translation is also reported as null, so callers cannot
                // tell a missing node from a failed request.
                return null;
            }
        }
    }
}
