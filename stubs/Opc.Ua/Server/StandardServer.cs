// Stand-in for the OPC UA stack (Opc.Ua.Server): an in-process server. Start registers it under the endpoint
// URLs of its configuration; a client Session in the same process reaches it by URL, with no network. It
// holds an address space of NodeStates and does the work of the attribute, view and method services on it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua.Server
{
    public partial class StandardServer : IDisposable, ITypeTable
    {
        private static readonly Dictionary<string, StandardServer> s_running = new Dictionary<string, StandardServer>();
        private readonly object m_lock = new object();
        private readonly Dictionary<NodeId, NodeState> m_nodes = new Dictionary<NodeId, NodeState>();
        private readonly Dictionary<NodeId, List<NodeStateReference>> m_pending = new Dictionary<NodeId, List<NodeStateReference>>();
        private readonly Dictionary<NodeId, NodeHistory> m_history = new Dictionary<NodeId, NodeHistory>();
        private readonly List<string> m_urls = new List<string>();
        private readonly List<string> m_reverseConnections = new List<string>();

        public StandardServer()
        {
            NamespaceUris = new NamespaceTable();
            SystemContext = new SystemContext { SystemHandle = this, NamespaceUris = NamespaceUris, TypeTable = this, EncodeableFactory = EncodeableFactory.GlobalFactory };
            SessionManager = new SessionManager(this);
            SubscriptionManager = new SubscriptionManager(this);
            CurrentState = ServerState.Shutdown;
            Namespace0.Build(this);
        }

        public ApplicationConfiguration Configuration { get; private set; }
        public NamespaceTable NamespaceUris { get; private set; }
        public SystemContext SystemContext { get; private set; }
        public SessionManager SessionManager { get; private set; }
        public SubscriptionManager SubscriptionManager { get; private set; }
        public ServerState CurrentState { get; private set; }
        public DateTime StartTime { get; private set; }
        /// <summary>The server itself: it holds the session and subscription managers and the state.</summary>
        public StandardServer CurrentInstance { get { return this; } }
        internal object Lock { get { return m_lock; } }

        /// <summary>Starts the server under the base addresses of the configuration's ServerConfiguration.</summary>
        public virtual void Start(ApplicationConfiguration configuration)
        {
            if (configuration == null) throw new ArgumentNullException("configuration");
            ServerConfiguration server = configuration.ServerConfiguration ?? new ServerConfiguration();
            lock (s_running)
            {
                foreach (string url in server.BaseAddresses)
                {
                    if (s_running.ContainsKey(Key(url))) throw ServiceResultException.Create(StatusCodes.BadResourceUnavailable, "The address {0} is in use.", url);
                }
                Configuration = configuration;
                foreach (string url in server.BaseAddresses) { s_running[Key(url)] = this; m_urls.Add(url); }
            }
            StartTime = DateTime.UtcNow;
            CurrentState = ServerState.Running;
        }

        /// <summary>Stops the server: its URLs no longer answer and its sessions are closed.</summary>
        public virtual void Stop()
        {
            OnServerStopping();
            lock (s_running)
            {
                foreach (string url in m_urls) s_running.Remove(Key(url));
                m_urls.Clear();
            }
            lock (m_lock)
            {
                CurrentState = ServerState.Shutdown;
                foreach (Session session in SessionManager.GetSessions()) SessionManager.Close(session);
            }
        }

        protected virtual void OnServerStopping() { }

        /// <summary>Makes the server connect to a client's URL for reverse connect (see ReverseConnectManager).</summary>
        public void AddReverseConnection(Uri url, int timeout = 15000, int maxSessionCount = 0, bool enabled = true)
        {
            // Only the URL's Key is kept. The timeout, maxSessionCount and enabled arguments are
            // ignored, and no connection is ever attempted. The stack's server keeps these
            // settings and itself dials the client at that URL. Here ConnectsTo only answers
            // whether a client URL was added.
            lock (m_reverseConnections) m_reverseConnections.Add(Key(url.ToString()));
        }

        internal bool ConnectsTo(string clientUrl)
        {
            lock (m_reverseConnections) return m_reverseConnections.Contains(Key(clientUrl));
        }

        public void Dispose() { Stop(); }

        internal static string Key(string url)
        {
            Uri uri;
            if (url == null || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri)) return (url ?? string.Empty).Trim().ToLowerInvariant();
            string host = uri.Host.ToLowerInvariant();
            if (host == "127.0.0.1" || host == "[::1]" || host == System.Net.Dns.GetHostName().ToLowerInvariant() || host == Environment.MachineName.ToLowerInvariant()) host = "localhost";
            return Utils.Format("{0}://{1}:{2}{3}", uri.Scheme.ToLowerInvariant(), host, uri.Port, uri.AbsolutePath.TrimEnd('/'));
        }

        /// <summary>The running server that listens on the URL; fails as a connection to a closed port would.</summary>
        internal static StandardServer Connect(string url)
        {
            Uri uri;
            if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri)) throw ServiceResultException.Create(StatusCodes.BadTcpEndpointUrlInvalid, "Invalid endpoint URL '{0}'.", url);
            StandardServer server;
            lock (s_running)
            {
                if (!s_running.TryGetValue(Key(url), out server)) throw ServiceResultException.Create(StatusCodes.BadNotConnected, "Error establishing a connection: no server listens on {0}.", url);
            }
            return server;
        }

        internal static List<StandardServer> RunningServers()
        {
            lock (s_running) return s_running.Values.Distinct().ToList();
        }

        internal void CheckRunning()
        {
            if (CurrentState != ServerState.Running) throw new ServiceResultException(StatusCodes.BadNotConnected, "The server is not running.");
        }

        #region Address space
        /// <summary>Adds a node and its children to the address space; references to and from known nodes are made both ways.</summary>
        public void AddNode(NodeState node)
        {
            // The stack's StandardServer keeps no address space of its own: its nodes live in node
            // managers reached through its internal server data. This node store, with AddNode,
            // DeleteNode and FindNode, exists only in this stub.
            lock (m_lock)
            {
                BaseInstanceState instance = node as BaseInstanceState;
                if (instance != null)
                {
                    instance.SetDefaults(NamespaceUris);
                    if (instance.Parent != null && NodeId.IsNull(node.NodeId) && !NodeId.IsNull(instance.Parent.NodeId)) instance.Parent.AssignNodeIds(SystemContext);
                }
                if (NodeId.IsNull(node.NodeId)) throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "A node needs a NodeId.");
                if (node.DisplayName == null && node.BrowseName != null) node.DisplayName = new LocalizedText(node.BrowseName.Name);
                node.AssignNodeIds(SystemContext);
                m_nodes[node.NodeId] = node;
                node.Server = this;
                List<IReference> references = new List<IReference>();
                node.GetReferences(SystemContext, references);
                foreach (IReference reference in references) LinkReference(node, reference.ReferenceTypeId, reference.IsInverse, reference.TargetId);
                List<NodeStateReference> pending;
                if (m_pending.TryGetValue(node.NodeId, out pending))
                {
                    m_pending.Remove(node.NodeId);
                    foreach (NodeStateReference reference in pending) node.AddReference(reference.ReferenceTypeId, reference.IsInverse, reference.TargetId);
                }
                BaseTypeState type = node as BaseTypeState;
                if (type != null && !NodeId.IsNull(type.SuperTypeId)) LinkReference(node, ReferenceTypeIds.HasSubtype, true, type.SuperTypeId);
                List<BaseInstanceState> children = new List<BaseInstanceState>();
                node.GetChildren(SystemContext, children);
                foreach (BaseInstanceState child in children) AddNode(child);
            }
        }

        /// <summary>Gives the target of a reference the reference back (now, or when the target is added).</summary>
        internal void LinkReference(NodeState source, NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            NodeId target = ExpandedNodeId.ToNodeId(targetId, NamespaceUris);
            if (NodeId.IsNull(target) || NodeId.IsNull(source.NodeId)) return;
            NodeState node;
            if (m_nodes.TryGetValue(target, out node))
            {
                if (!node.ReferenceExists(referenceTypeId, !isInverse, source.NodeId)) node.AddReference(referenceTypeId, !isInverse, source.NodeId);
                return;
            }
            List<NodeStateReference> pending;
            if (!m_pending.TryGetValue(target, out pending)) m_pending[target] = pending = new List<NodeStateReference>();
            pending.Add(new NodeStateReference(referenceTypeId, !isInverse, source.NodeId));
        }

        /// <summary>Removes a node and its children from the address space.</summary>
        public void DeleteNode(NodeId nodeId)
        {
            lock (m_lock)
            {
                NodeState node = FindNode(nodeId);
                if (node == null) return;
                List<BaseInstanceState> children = new List<BaseInstanceState>();
                node.GetChildren(SystemContext, children);
                foreach (BaseInstanceState child in children) DeleteNode(child.NodeId);
                BaseInstanceState instance = node as BaseInstanceState;
                if (instance != null && instance.Parent != null) instance.Parent.RemoveChild(instance);
                foreach (IReference reference in GetReferences(node))
                {
                    NodeState target = FindNode(ExpandedNodeId.ToNodeId(reference.TargetId, NamespaceUris));
                    if (target != null) target.RemoveReference(reference.ReferenceTypeId, !reference.IsInverse, nodeId);
                }
                m_nodes.Remove(nodeId);
                node.Server = null;
            }
        }

        public NodeState FindNode(NodeId nodeId)
        {
            if (NodeId.IsNull(nodeId)) return null;
            NodeState node;
            lock (m_lock) return m_nodes.TryGetValue(nodeId, out node) ? node : null;
        }

        /// <summary>Every reference of a node: its own, those to its children and parent, and to its type.</summary>
        internal List<IReference> GetReferences(NodeState node)
        {
            List<IReference> references = new List<IReference>();
            node.GetReferences(SystemContext, references);
            List<BaseInstanceState> children = new List<BaseInstanceState>();
            node.GetChildren(SystemContext, children);
            foreach (BaseInstanceState child in children)
            {
                if (!NodeId.IsNull(child.NodeId)) references.Add(new NodeStateReference(child.ReferenceTypeId ?? ReferenceTypeIds.HasComponent, false, child.NodeId));
            }
            BaseInstanceState instance = node as BaseInstanceState;
            if (instance != null)
            {
                if (instance.Parent != null && !NodeId.IsNull(instance.Parent.NodeId)) references.Add(new NodeStateReference(instance.ReferenceTypeId ?? ReferenceTypeIds.HasComponent, true, instance.Parent.NodeId));
                if (!NodeId.IsNull(instance.TypeDefinitionId)) references.Add(new NodeStateReference(ReferenceTypeIds.HasTypeDefinition, false, instance.TypeDefinitionId));
                if (!NodeId.IsNull(instance.ModellingRuleId)) references.Add(new NodeStateReference(ReferenceTypeIds.HasModellingRule, false, instance.ModellingRuleId));
            }
            BaseTypeState type = node as BaseTypeState;
            if (type != null && !NodeId.IsNull(type.SuperTypeId)) references.Add(new NodeStateReference(ReferenceTypeIds.HasSubtype, true, type.SuperTypeId));
            return references.GroupBy(r => new { r.ReferenceTypeId, r.IsInverse, r.TargetId }).Select(g => g.First()).ToList();
        }

        /// <summary>The supertype of a type node, or null.</summary>
        public NodeId FindSuperType(NodeId typeId)
        {
            BaseTypeState type = FindNode(typeId) as BaseTypeState;
            return type != null ? type.SuperTypeId : null;
        }

        public bool IsTypeOf(NodeId subTypeId, NodeId superTypeId) { return TypeTables.IsTypeOf(this, subTypeId, superTypeId); }

        /// <summary>Whether a value fits a data type and value rank (null fits any type).</summary>
        internal bool IsValueOfType(object value, NodeId dataType, int valueRank)
        {
            if (value == null) return true;
            TypeInfo info = TypeInfo.Construct(value);
            if (info.BuiltInType == BuiltInType.ByteString && IsTypeOf(dataType, DataTypeIds.Byte)) info = new TypeInfo(BuiltInType.Byte, ValueRanks.OneDimension);
            bool rankFits = valueRank == ValueRanks.Any
                || (valueRank == ValueRanks.Scalar && info.ValueRank == ValueRanks.Scalar)
                || (valueRank == ValueRanks.ScalarOrOneDimension && info.ValueRank <= ValueRanks.OneDimension)
                || (valueRank == ValueRanks.OneOrMoreDimensions && info.ValueRank >= ValueRanks.OneDimension)
                || (valueRank >= ValueRanks.OneDimension && info.ValueRank == valueRank);
            if (!rankFits) return false;
            if (NodeId.IsNull(dataType) || dataType == DataTypeIds.BaseDataType || info.BuiltInType == BuiltInType.Variant) return true;
            if (IsTypeOf(dataType, DataTypeIds.Enumeration)) return info.BuiltInType == BuiltInType.Int32;
            if (IsTypeOf(dataType, DataTypeIds.Structure)) return info.BuiltInType == BuiltInType.ExtensionObject;
            if (dataType == DataTypeIds.Number) return info.BuiltInType >= BuiltInType.SByte && info.BuiltInType <= BuiltInType.Double;
            if (dataType == DataTypeIds.Integer) return info.BuiltInType == BuiltInType.SByte || info.BuiltInType == BuiltInType.Int16 || info.BuiltInType == BuiltInType.Int32 || info.BuiltInType == BuiltInType.Int64;
            if (dataType == DataTypeIds.UInteger) return info.BuiltInType == BuiltInType.Byte || info.BuiltInType == BuiltInType.UInt16 || info.BuiltInType == BuiltInType.UInt32 || info.BuiltInType == BuiltInType.UInt64;
            return TypeInfo.GetBuiltInType(dataType, SystemContext.TypeTable) == info.BuiltInType;
        }
        #endregion

        #region History
        /// <summary>The stored history of a node (made empty on first use); writes to a Historizing variable add to it.</summary>
        public NodeHistory GetHistory(NodeId nodeId)
        {
            lock (m_lock)
            {
                NodeHistory history;
                if (!m_history.TryGetValue(nodeId, out history)) m_history[nodeId] = history = new NodeHistory();
                return history;
            }
        }

        internal NodeHistory FindHistory(NodeId nodeId)
        {
            NodeHistory history;
            lock (m_lock) return m_history.TryGetValue(nodeId, out history) ? history : null;
        }
        #endregion

        #region Changes and events
        /// <summary>A node's value or attributes changed: historize the value and sample the items that watch it.</summary>
        internal void OnNodeChanged(NodeState node, NodeStateChangeMasks changes)
        {
            lock (m_lock)
            {
                BaseVariableState variable = node as BaseVariableState;
                if (variable != null && variable.Historizing && (changes & NodeStateChangeMasks.Value) != 0)
                {
                    DataValue value = new DataValue();
                    variable.ReadAttribute(SystemContext, Attributes.Value, value);
                    value.ServerTimestamp = DateTime.UtcNow;
                    GetHistory(node.NodeId).Add(value);
                }
                SubscriptionManager.NodeChanged(node);
            }
        }

        /// <summary>Delivers an event to the event items of the notifiers above its source (always including the Server object).</summary>
        internal void ReportEvent(NodeState source, BaseEventState e)
        {
            lock (m_lock)
            {
                HashSet<NodeId> notifiers = new HashSet<NodeId> { ObjectIds.Server };
                Queue<NodeState> queue = new Queue<NodeState>();
                queue.Enqueue(source);
                while (queue.Count > 0)
                {
                    NodeState node = queue.Dequeue();
                    if (node == null || NodeId.IsNull(node.NodeId) || !notifiers.Add(node.NodeId) && node != source) continue;
                    foreach (IReference reference in GetReferences(node).Where(r => r.IsInverse && IsTypeOf(r.ReferenceTypeId, ReferenceTypeIds.HierarchicalReferences)))
                    {
                        queue.Enqueue(FindNode(ExpandedNodeId.ToNodeId(reference.TargetId, NamespaceUris)));
                    }
                }
                SubscriptionManager.EventReported(notifiers, e);
            }
        }
        #endregion

        #region Attribute services
        internal DataValue Read(ReadValueId nodeToRead, TimestampsToReturn timestampsToReturn)
        {
            lock (m_lock)
            {
                NodeState node = FindNode(nodeToRead.NodeId);
                if (node == null) return new DataValue(StatusCodes.BadNodeIdUnknown);
                BaseVariableState variable = node as BaseVariableState;
                if (variable != null && nodeToRead.AttributeId == Attributes.Value && (variable.AccessLevel & variable.UserAccessLevel & AccessLevels.CurrentRead) == 0)
                {
                    return new DataValue(StatusCodes.BadNotReadable);
                }
                if (!QualifiedName.IsNull(nodeToRead.DataEncoding) && nodeToRead.AttributeId != Attributes.Value) return new DataValue(StatusCodes.BadDataEncodingInvalid);
                DataValue value = new DataValue();
                ServiceResult result = node.ReadAttribute(SystemContext, nodeToRead.AttributeId, value);
                if (ServiceResult.IsBad(result)) return new DataValue(result.StatusCode);
                if (nodeToRead.AttributeId != Attributes.Value) value.SourceTimestamp = DateTime.MinValue;
                if (!string.IsNullOrEmpty(nodeToRead.IndexRange))
                {
                    object subset;
                    StatusCode error = IndexRange.Apply(value.Value, nodeToRead.IndexRange, out subset);
                    if (StatusCode.IsBad(error)) return new DataValue(error);
                    value.Value = subset;
                }
                value.ServerTimestamp = DateTime.UtcNow;
                return Stamp(value, timestampsToReturn);
            }
        }

        /// <summary>A value as the wire gives it to a client: structures in extension objects, enumerations as Int32.</summary>
        internal static object Wire(object value)
        {
            if (value == null || value is ExtensionObject || value is ExtensionObject[]) return value;
            if (value.GetType().IsEnum) return Convert.ToInt32(value);
            if (value is IEncodeable) return new ExtensionObject(value);
            Array array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Type element = array.GetType().GetElementType();
                if (typeof(IEncodeable).IsAssignableFrom(element)) return array.Cast<object>().Select(e => e == null ? ExtensionObject.Null : new ExtensionObject(e)).ToArray();
                if (element.IsEnum) return array.Cast<object>().Select(e => Convert.ToInt32(e)).ToArray();
            }
            return value;
        }

        internal StatusCode Write(WriteValue nodeToWrite)
        {
            lock (m_lock)
            {
                NodeState node = FindNode(nodeToWrite.NodeId);
                if (node == null) return StatusCodes.BadNodeIdUnknown;
                DataValue value = nodeToWrite.Value ?? new DataValue();
                BaseVariableState variable = node as BaseVariableState;
                if (nodeToWrite.AttributeId == Attributes.Value && variable != null)
                {
                    if ((variable.AccessLevel & AccessLevels.CurrentWrite) == 0) return StatusCodes.BadNotWritable;
                    if ((variable.UserAccessLevel & AccessLevels.CurrentWrite) == 0) return StatusCodes.BadUserAccessDenied;
                    if (value.StatusCode != StatusCodes.Good && (variable.AccessLevel & AccessLevels.StatusWrite) == 0) return StatusCodes.BadWriteNotSupported;
                    if ((value.SourceTimestamp != DateTime.MinValue || value.ServerTimestamp != DateTime.MinValue) && (variable.AccessLevel & AccessLevels.TimestampWrite) == 0) return StatusCodes.BadWriteNotSupported;
                    object newValue = value.Value;
                    if (!string.IsNullOrEmpty(nodeToWrite.IndexRange))
                    {
                        StatusCode error = IndexRange.Update(variable.Value, nodeToWrite.IndexRange, newValue, out newValue);
                        if (StatusCode.IsBad(error)) return error;
                    }
                    if (!IsValueOfType(newValue, variable.DataType, variable.ValueRank)) return StatusCodes.BadTypeMismatch;
                    value = new DataValue(new Variant(newValue), value.StatusCode, value.SourceTimestamp);
                }
                ServiceResult result = node.WriteAttribute(SystemContext, nodeToWrite.AttributeId, value);
                if (ServiceResult.IsBad(result)) return result.StatusCode;
                node.ClearChangeMasks(SystemContext, false);
                return StatusCodes.Good;
            }
        }

        internal CallMethodResult Call(CallMethodRequest request)
        {
            CallMethodResult result = new CallMethodResult();
            lock (m_lock)
            {
                NodeState obj = FindNode(request.ObjectId);
                MethodState method = FindNode(request.MethodId) as MethodState;
                if (obj == null) { result.StatusCode = StatusCodes.BadNodeIdUnknown; return result; }
                if (method == null || !IsMethodOf(obj, method)) { result.StatusCode = StatusCodes.BadMethodInvalid; return result; }
                if (!method.Executable) { result.StatusCode = StatusCodes.BadNotExecutable; return result; }
                if (!method.UserExecutable) { result.StatusCode = StatusCodes.BadUserAccessDenied; return result; }
                List<ServiceResult> argumentErrors = new List<ServiceResult>();
                List<Variant> outputs = new List<Variant>();
                ServiceResult status;
                try
                {
                    status = method.Call(SystemContext, request.ObjectId, request.InputArguments ?? new VariantCollection(), argumentErrors, outputs);
                }
                catch (ServiceResultException e) { status = new ServiceResult(e.StatusCode, e.Message); }
                catch (Exception e) { status = new ServiceResult(StatusCodes.BadUnexpectedError, e.Message); }
                result.StatusCode = status.StatusCode;
                if (argumentErrors.Any(ServiceResult.IsBad)) result.InputArgumentResults.AddRange(argumentErrors.Select(e => e.StatusCode));
                if (ServiceResult.IsGood(status)) result.OutputArguments.AddRange(outputs.Select(o => new Variant(Wire(o.Value))));
                obj.ClearChangeMasks(SystemContext, true);
            }
            return result;
        }

        /// <summary>A method is called on an object that holds it, or on an instance of the type that holds it.</summary>
        private bool IsMethodOf(NodeState obj, MethodState method)
        {
            if (GetReferences(obj).Any(r => !r.IsInverse && r.TargetId == method.NodeId)) return true;
            BaseInstanceState instance = obj as BaseInstanceState;
            for (NodeId type = instance != null ? instance.TypeDefinitionId : null; !NodeId.IsNull(type); type = FindSuperType(type))
            {
                if (method.Parent != null && method.Parent.NodeId == type) return true;
            }
            return false;
        }
        #endregion

        #region View services
        internal BrowseResult Browse(Session session, BrowseDescription description, uint maxReferences)
        {
            BrowseResult result = new BrowseResult();
            lock (m_lock)
            {
                NodeState node = FindNode(description.NodeId);
                if (node == null) { result.StatusCode = StatusCodes.BadNodeIdUnknown; return result; }
                if (description.BrowseDirection > BrowseDirection.Both) { result.StatusCode = StatusCodes.BadBrowseDirectionInvalid; return result; }
                if (!NodeId.IsNull(description.ReferenceTypeId) && !(FindNode(description.ReferenceTypeId) is ReferenceTypeState)) { result.StatusCode = StatusCodes.BadReferenceTypeIdInvalid; return result; }
                List<ReferenceDescription> references = new List<ReferenceDescription>();
                foreach (IReference reference in GetReferences(node))
                {
                    if (reference.IsInverse ? description.BrowseDirection == BrowseDirection.Forward : description.BrowseDirection == BrowseDirection.Inverse) continue;
                    if (!NodeId.IsNull(description.ReferenceTypeId) && reference.ReferenceTypeId != description.ReferenceTypeId
                        && !(description.IncludeSubtypes && IsTypeOf(reference.ReferenceTypeId, description.ReferenceTypeId))) continue;
                    NodeState target = FindNode(ExpandedNodeId.ToNodeId(reference.TargetId, NamespaceUris));
                    if (description.NodeClassMask != 0 && (target == null || ((uint)target.NodeClass & description.NodeClassMask) == 0)) continue;
                    references.Add(Describe(reference, target, description.ResultMask));
                }
                session.Page(result, references, maxReferences);
            }
            return result;
        }

        private ReferenceDescription Describe(IReference reference, NodeState target, uint mask)
        {
            ReferenceDescription description = new ReferenceDescription { NodeId = reference.TargetId };
            if ((mask & (uint)BrowseResultMask.ReferenceTypeId) != 0) description.ReferenceTypeId = reference.ReferenceTypeId;
            if ((mask & (uint)BrowseResultMask.IsForward) != 0) description.IsForward = !reference.IsInverse;
            if (target == null) return description;
            if ((mask & (uint)BrowseResultMask.NodeClass) != 0) description.NodeClass = target.NodeClass;
            if ((mask & (uint)BrowseResultMask.BrowseName) != 0) description.BrowseName = target.BrowseName;
            if ((mask & (uint)BrowseResultMask.DisplayName) != 0) description.DisplayName = target.DisplayName;
            BaseInstanceState instance = target as BaseInstanceState;
            if ((mask & (uint)BrowseResultMask.TypeDefinition) != 0 && instance != null && !NodeId.IsNull(instance.TypeDefinitionId)) description.TypeDefinition = instance.TypeDefinitionId;
            return description;
        }
        #endregion

        #region Discovery
        /// <summary>One endpoint for each base address and security policy of the configuration.</summary>
        public virtual EndpointDescriptionCollection GetEndpoints()
        {
            EndpointDescriptionCollection endpoints = new EndpointDescriptionCollection();
            if (Configuration == null) return endpoints;
            ServerConfiguration server = Configuration.ServerConfiguration ?? new ServerConfiguration();
            List<ServerSecurityPolicy> policies = server.SecurityPolicies.Count > 0 ? server.SecurityPolicies.ToList()
                : new List<ServerSecurityPolicy> { new ServerSecurityPolicy { SecurityMode = MessageSecurityMode.None, SecurityPolicyUri = SecurityPolicies.None } };
            UserTokenPolicyCollection tokens = server.UserTokenPolicies.Count > 0 ? server.UserTokenPolicies
                : new UserTokenPolicyCollection { new UserTokenPolicy { PolicyId = "Anonymous", TokenType = UserTokenType.Anonymous } };
            CertificateIdentifier certificate = Configuration.SecurityConfiguration != null ? Configuration.SecurityConfiguration.ApplicationCertificate : null;
            foreach (string url in server.BaseAddresses)
            {
                foreach (ServerSecurityPolicy policy in policies)
                {
                    endpoints.Add(new EndpointDescription
                    {
                        EndpointUrl = url, Server = GetApplicationDescription(), SecurityMode = policy.SecurityMode,
                        SecurityPolicyUri = policy.SecurityPolicyUri, SecurityLevel = policy.SecurityLevel,
                        ServerCertificate = certificate != null && certificate.Certificate != null ? certificate.Certificate.RawData : null,
                        TransportProfileUri = url.StartsWith(Utils.UriSchemeHttps, StringComparison.OrdinalIgnoreCase) ? Profiles.HttpsBinaryTransport : Profiles.UaTcpTransport,
                        UserIdentityTokens = new UserTokenPolicyCollection(tokens.Select(t => new UserTokenPolicy { PolicyId = t.PolicyId, TokenType = t.TokenType, IssuedTokenType = t.IssuedTokenType, IssuerEndpointUrl = t.IssuerEndpointUrl, SecurityPolicyUri = t.SecurityPolicyUri }))
                    });
                }
            }
            return endpoints;
        }

        public ApplicationDescription GetApplicationDescription()
        {
            ApplicationConfiguration configuration = Configuration ?? new ApplicationConfiguration();
            return new ApplicationDescription
            {
                ApplicationUri = configuration.ApplicationUri, ProductUri = configuration.ProductUri,
                ApplicationName = new LocalizedText(configuration.ApplicationName), ApplicationType = configuration.ApplicationType,
                DiscoveryUrls = new StringCollection(m_urls)
            };
        }

        /// <summary>This server's description; a discovery server also lists every other running server.</summary>
        internal ApplicationDescriptionCollection FindServers(StringCollection serverUris)
        {
            IEnumerable<StandardServer> servers = Configuration != null && Configuration.ApplicationType == ApplicationType.DiscoveryServer ? RunningServers() : new List<StandardServer> { this };
            return new ApplicationDescriptionCollection(servers.Select(s => s.GetApplicationDescription())
                .Where(d => serverUris == null || serverUris.Count == 0 || serverUris.Contains(d.ApplicationUri)));
        }

        /// <summary>A discovery server lists the running servers as the network's servers; other servers list none.</summary>
        internal ServerOnNetworkCollection FindServersOnNetwork(uint startingRecordId, uint maxRecordsToReturn, StringCollection capabilityFilter)
        {
            if (Configuration == null || Configuration.ApplicationType != ApplicationType.DiscoveryServer) throw new ServiceResultException(StatusCodes.BadServiceUnsupported);
            ServerOnNetworkCollection records = new ServerOnNetworkCollection();
            uint recordId = 0;
            foreach (StandardServer server in RunningServers().Where(s => s != this))
            {
                StringCollection capabilities = server.Configuration.ServerConfiguration != null ? server.Configuration.ServerConfiguration.ServerCapabilities : new StringCollection();
                foreach (string url in server.m_urls)
                {
                    recordId++;
                    if (recordId < startingRecordId || capabilityFilter != null && capabilityFilter.Any(c => !capabilities.Contains(c))) continue;
                    records.Add(new ServerOnNetwork { RecordId = recordId, ServerName = server.Configuration.ApplicationName, DiscoveryUrl = url, ServerCapabilities = new StringCollection(capabilities) });
                }
            }
            return new ServerOnNetworkCollection(maxRecordsToReturn > 0 ? records.Take((int)maxRecordsToReturn) : records);
        }
        #endregion
    }
}
