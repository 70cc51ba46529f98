using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Calrito.Opc.Ua.Client.Nodes;
using Calrito.Opc.Ua.Client.Types;
using Opc.Ua;
using Opc.Ua.Client;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// A session with a server, made by the application object: Connect opens it (Operational when
    /// active, else Connected), Disconnect closes it. Its services read and browse with the
    /// session's own options; the server's own data types are loaded on connect, so that their
    /// values come decoded.
    /// </summary>
    public class ClientSession : BaseStateManagement, IDisposable
    {
        private readonly ClientApplication m_application;
        private readonly List<ClientSubscription> m_subscriptions = new List<ClientSubscription>();
        private EndpointDescription m_discoveryEndpoint;

        internal ClientSession(ClientApplication application, ClientSessionType sessionType, string url, MessageSecurityMode securityMode, SecurityPolicy securityPolicy, MessageEncoding encoding, UserIdentity userIdentity, IList<string> locales)
        {
            m_application = application;
            SessionType = sessionType;
            Url = url;
            SecurityMode = securityMode;
            SecurityPolicy = securityPolicy;
            Encoding = encoding;
            UserIdentity = userIdentity ?? new UserIdentity();
            Locales = locales != null ? locales.ToArray() : null;
            SessionName = url;
            Timeout = (uint)application.Configuration.ClientConfiguration.DefaultSessionTimeout;
            BrowseDescription = new BrowseDescriptionEx();
            BrowseHandler = new BrowseHandler(this);
            Subscriptions = new ReadOnlyCollection<ClientSubscription>(m_subscriptions);
        }

        public string SessionName { get; set; }

        /// <summary>The session timeout in milliseconds.</summary>
        public uint Timeout { get; set; }

        /// <summary>Handed to the stack's Session.Create as its checkDomain argument.</summary>
        public bool CheckDomain { get; set; }

        public string[] Locales { get; set; }

        public UserIdentity UserIdentity { get; set; }

        public ClientSessionType SessionType { get; private set; }

        /// <summary>The server's URL; for reverse connect, the client's URL the server connects to.</summary>
        public string Url { get; private set; }

        public MessageSecurityMode SecurityMode { get; private set; }

        public SecurityPolicy SecurityPolicy { get; private set; }

        public MessageEncoding Encoding { get; private set; }

        /// <summary>For reverse connect: the client's URL the server connects to.</summary>
        public string ClientEndpointUrl
        {
            get { return SessionType == ClientSessionType.ReverseConnect ? Url : null; }
        }

        /// <summary>For reverse connect: the application URI of the server awaited (null for any).</summary>
        public string ServerApplicationUri { get; internal set; }

        public ReadOnlyCollection<ClientSubscription> Subscriptions { get; private set; }

        /// <summary>The options of Browse without options of its own.</summary>
        public BrowseDescriptionEx BrowseDescription { get; set; }

        /// <summary>
        /// Raised before each further page of a browse that continues until done; Cancel stops it
        /// with the references read so far.
        /// </summary>
        public event EventHandler<BrowserEventArgs> MoreBrowseReferences;

        public BrowseHandler BrowseHandler { get; private set; }

        /// <summary>The stack's session while connected; null otherwise.</summary>
        public Session CoreSession { get; private set; }

        /// <summary>The factory of the session's types, the server's own types included once connected.</summary>
        public IEncodeableFactory Factory
        {
            get { return CoreSession != null ? CoreSession.Factory : EncodeableFactory.GlobalFactory; }
        }

        /// <summary>
        /// Connects through this endpoint (found by discovery, with the server's certificate)
        /// instead of the one the session would look up.
        /// </summary>
        public void InitializeWithDiscoveryEndpointDescription(EndpointDescriptionEx endpointDescription)
        {
            m_discoveryEndpoint = endpointDescription;
        }

        #region State
        protected override bool ParentConnected
        {
            get { return true; }
        }

        protected override IEnumerable<BaseStateManagement> Children
        {
            get { lock (m_subscriptions) return m_subscriptions.ToList(); }
        }

        protected override void ConnectCore(bool exists, bool active)
        {
            if (exists)
            {
                return;
            }

            ApplicationConfiguration configuration = m_application.Configuration;
            EndpointConfiguration endpointConfiguration = EndpointConfiguration.Create(configuration);
            Session session;
            if (SessionType == ClientSessionType.ReverseConnect)
            {
                ITransportWaitingConnection connection = m_application.WaitForReverseConnection(Url, ServerApplicationUri, (int)Timeout);
                EndpointDescription endpoint = m_discoveryEndpoint ?? SelectEndpoint(DiscoveryClient.Create(configuration, connection, endpointConfiguration).GetEndpoints(null));
                session = Session.Create(configuration, connection, new ConfiguredEndpoint(null, endpoint, endpointConfiguration), false, CheckDomain, SessionName, Timeout, UserIdentity, Locales).GetAwaiter().GetResult();
            }
            else
            {
                EndpointDescription endpoint = m_discoveryEndpoint ?? SelectEndpoint(DiscoveryClient.Create(new Uri(Url), endpointConfiguration).GetEndpoints(null));
                session = Session.Create(configuration, new ConfiguredEndpoint(null, endpoint, endpointConfiguration), false, SessionName, Timeout, UserIdentity, Locales).GetAwaiter().GetResult();
            }

            session.KeepAlive += OnKeepAlive;
            CoreSession = session;
            if (m_application.ClientToolkitConfiguration.DecodeCustomDataTypes)
            {
                LoadDataTypes();
            }
        }

        /// <summary>
        /// The server's endpoint with the session's security, the one at the session's URL first.
        /// </summary>
        private EndpointDescription SelectEndpoint(EndpointDescriptionCollection endpoints)
        {
            string policyUri = SecurityPolicies.BaseUri + SecurityPolicy;
            EndpointDescription endpoint = endpoints.Where(e => e.SecurityMode == SecurityMode && e.SecurityPolicyUri == policyUri)
                .OrderBy(e => string.Equals(e.EndpointUrl, Url, StringComparison.OrdinalIgnoreCase) ? 0 : 1).FirstOrDefault();
            if (endpoint == null)
            {
                throw ServiceResultException.Create(StatusCodes.BadSecurityPolicyRejected, "The server at {0} has no endpoint with security {1} {2}.", Url, SecurityMode, SecurityPolicy);
            }

            return endpoint;
        }

        protected override void DisconnectCore()
        {
            CoreSession.Close();
        }

        protected override void OnLost()
        {
            if (CoreSession != null)
            {
                CoreSession.KeepAlive -= OnKeepAlive;
                CoreSession.Dispose();
                CoreSession = null;
            }
        }

        /// <summary>
        /// A server that no longer answers drops the session: it and its subscriptions are
        /// Disconnected and keep their targets.
        /// </summary>
        private void OnKeepAlive(Session session, KeepAliveEventArgs e)
        {
            if (ServiceResult.IsBad(e.Status) && session == CoreSession)
            {
                e.CancelKeepAlive = true;
                ThreadPool.QueueUserWorkItem(state => Lost());
            }
        }

        /// <summary>
        /// Deletes the subscriptions (and their items) on the server and removes them from the
        /// session.
        /// </summary>
        public void DeleteSubscriptions(List<ClientSubscription> subscriptions)
        {
            Delete(subscriptions, m_subscriptions);
        }

        internal void Add(ClientSubscription subscription)
        {
            lock (m_subscriptions)
            {
                m_subscriptions.Add(subscription);
            }
        }

        /// <summary>
        /// Closes the session for good; it cannot connect again.
        /// </summary>
        public void Dispose()
        {
            Disconnect(true);
            SetState(State.Closed);
            m_application.Remove(this);
        }
        #endregion

        #region Services
        /// <summary>
        /// The references of a node that the session's browse options select; no node (the browse tree's
        /// root item) is the root folder.
        /// </summary>
        public IList<ReferenceDescriptionEx> Browse(NodeId nodeId)
        {
            return Browse(nodeId ?? ObjectIds.RootFolder, BrowseDescription);
        }

        /// <summary>
        /// The references of a node that the options select, with the names of their types.
        /// </summary>
        public IList<ReferenceDescriptionEx> Browse(NodeId nodeId, BrowseDescriptionEx browseDescription)
        {
            Browser browser = new Browser(Connected)
            {
                BrowseDirection = browseDescription.BrowseDirection,
                ReferenceTypeId = browseDescription.ReferenceTypeId,
                IncludeSubtypes = browseDescription.IncludeSubtypes,
                NodeClassMask = browseDescription.NodeClassMask,
                MaxReferencesReturned = browseDescription.MaxReferencesReturned,
                ResultMask = browseDescription.ResultMask
            };
            // Each further page is asked for: without ContinueUntilDone the first page is all, else
            // a MoreBrowseReferences handler may cancel the rest.
            browser.MoreReferences += (sender, e) =>
            {
                e.Cancel = !browseDescription.ContinueUntilDone;
                if (!e.Cancel && MoreBrowseReferences != null)
                {
                    MoreBrowseReferences(this, e);
                }
            };

            return browser.Browse(nodeId).Select(reference => new ReferenceDescriptionEx(reference)
            {
                ReferenceTypeName = CoreSession.NodeCache.GetDisplayText(reference.ReferenceTypeId)
            }).ToList();
        }

        /// <summary>
        /// Reads an attribute; a bad result comes back as the value's status.
        /// </summary>
        public DataValueEx Read(ReadValueId readValueId)
        {
            DataValueCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            Connected.Read(null, 0, TimestampsToReturn.Both, new ReadValueIdCollection { readValueId }, out results, out diagnosticInfos);
            ClientBase.ValidateResponse(results, new[] { readValueId });
            return new DataValueEx(Decode(results[0]));
        }

        /// <summary>
        /// Reads every attribute of a node into the node type of its class; a variable's data type
        /// name and a method's arguments come with it.
        /// </summary>
        public BaseNode ReadNode(NodeId nodeId)
        {
            uint[] attributeIds = Enumerable.Range((int)Attributes.NodeId, (int)Attributes.AccessRestrictions).Select(id => (uint)id).ToArray();
            DataValueCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            Connected.Read(null, 0, TimestampsToReturn.Both, new ReadValueIdCollection(attributeIds.Select(id => new ReadValueId { NodeId = nodeId, AttributeId = id })), out results, out diagnosticInfos);
            ClientBase.ValidateResponse(results, attributeIds);
            if (StatusCode.IsBad(results[0].StatusCode))
            {
                throw new ServiceResultException(results[0].StatusCode.Code);
            }

            BaseNode node = BaseNode.Create(nodeId, attributeIds.Zip(results, (id, value) => new { id, value }).ToDictionary(x => x.id, x => Decode(x.value)));
            BaseVariableNodeEx variable = node as BaseVariableNodeEx;
            if (variable != null)
            {
                variable.DataType = CoreSession.NodeCache.GetDisplayText(variable.DataTypeId);
                if (variable.Value != null)
                {
                    variable.Value.TryConvertToEnumValue(this, variable.DataTypeId, variable.ValueRank);
                }
            }

            MethodNodeEx method = node as MethodNodeEx;
            if (method != null)
            {
                List<Argument> inputArguments;
                List<Argument> outputArguments;
                ReadArguments(nodeId, out inputArguments, out outputArguments);
                method.InputArguments = inputArguments;
                method.OutputArguments = outputArguments;
            }

            return node;
        }

        /// <summary>
        /// Reads the arguments of a method from its InputArguments and OutputArguments properties
        /// (empty lists for a method without them).
        /// </summary>
        internal void ReadArguments(NodeId methodId, out List<Argument> inputArguments, out List<Argument> outputArguments)
        {
            inputArguments = new List<Argument>();
            outputArguments = new List<Argument>();
            foreach (ReferenceDescription property in Browse(methodId, new BrowseDescriptionEx { ReferenceTypeId = ReferenceTypeIds.HasProperty }))
            {
                List<Argument> arguments = property.BrowseName.Name == "InputArguments" ? inputArguments
                    : property.BrowseName.Name == "OutputArguments" ? outputArguments : null;
                if (arguments != null)
                {
                    object value = Connected.ReadValue(ExpandedNodeId.ToNodeId(property.NodeId, CoreSession.NamespaceUris)).Value;
                    arguments.AddRange((value as Array ?? new object[0]).Cast<object>().Select(item => item as Argument ?? (item as ExtensionObject)?.Body as Argument));
                }
            }
        }

        public StatusCode Write(WriteValue writeValue)
        {
            return Write(new List<WriteValue> { writeValue })[0];
        }

        /// <summary>
        /// Writes the values; the result of each, in order.
        /// </summary>
        public IList<StatusCode> Write(List<WriteValue> writeValues)
        {
            StatusCodeCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            Connected.Write(null, new WriteValueCollection(writeValues), out results, out diagnosticInfos);
            ClientBase.ValidateResponse(results, writeValues);
            return results;
        }

        /// <summary>
        /// Calls a method of an object with the input values; the output values come back as
        /// values (not variants), the method's result as the status.
        /// </summary>
        public StatusCode Call(NodeId objectId, NodeId methodId, IList<object> inputArguments, out IList<object> outputArguments)
        {
            CallMethodRequest request = new CallMethodRequest
            {
                ObjectId = objectId,
                MethodId = methodId,
                InputArguments = new VariantCollection((inputArguments ?? new object[0]).Select(value => value is Variant ? (Variant)value : new Variant(value)))
            };
            CallMethodResultCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            Connected.Call(null, new CallMethodRequestCollection { request }, out results, out diagnosticInfos);
            ClientBase.ValidateResponse(results, new[] { request });
            outputArguments = results[0].OutputArguments.Select(value => value.Value).ToList();
            return results[0].StatusCode;
        }

        /// <summary>
        /// The default value of a data type: a scalar, an array of arrayLength elements (or of
        /// the dimensions' product), a Matrix for more dimensions; EnumValues for enumerations
        /// and initialized complex values for the server's structures.
        /// </summary>
        public object GetDefaultValueForDatatype(NodeId dataType, int valueRank, int arrayLength = 0, int[] arrayDimensions = null)
        {
            return DataTypeUtils.GetDefaultValueForDataType(dataType, Factory, valueRank, arrayLength, arrayDimensions);
        }

        /// <summary>
        /// The metadata of one of the server's structured or enumerated types; null for others.
        /// </summary>
        public BaseComplexTypeInfo GetComplexTypeInfo(NodeId dataTypeId)
        {
            return EncodeableFactoryExtension.GetComplexTypeInfo(Factory, dataTypeId, new Domain());
        }

        /// <summary>
        /// The stack's session; fails with BadSessionNotActivated when not connected.
        /// </summary>
        internal Session Connected
        {
            get
            {
                Session session = CoreSession;
                if (session == null)
                {
                    throw new ServiceResultException(StatusCodes.BadSessionNotActivated, "The session is not connected.");
                }

                return session;
            }
        }

        /// <summary>
        /// Decodes the encoded bodies of extension objects (scalars and arrays) whose types the
        /// session's factory knows.
        /// </summary>
        internal DataValue Decode(DataValue value)
        {
            Session session = CoreSession;
            if (session == null || value == null)
            {
                return value;
            }

            if (value.Value is ExtensionObject extension)
            {
                value.Value = Decode(extension, session.MessageContext);
            }
            else if (value.Value is ExtensionObject[] extensions)
            {
                value.Value = extensions.Select(item => Decode(item, session.MessageContext)).ToArray();
            }

            return value;
        }

        private static ExtensionObject Decode(ExtensionObject extension, ServiceMessageContext context)
        {
            Type systemType = extension != null ? context.Factory.GetSystemType(extension.TypeId) : null;
            if (systemType == null || !(extension.Body is byte[] || extension.Body is System.Xml.XmlElement))
            {
                return extension;
            }

            IDecoder decoder = extension.Body is byte[] bytes ? (IDecoder)new BinaryDecoder(bytes, context) : new XmlDecoder((System.Xml.XmlElement)extension.Body, context);
            IEncodeable body = decoder.ReadEncodeable(null, systemType, extension.TypeId);
            return new ExtensionObject(body.TypeId, body);
        }
        #endregion

        #region Data types
        /// <summary>
        /// Walks the server's data type tree: records each supertype, and registers the
        /// enumerations and the structures outside namespace 0 with their definitions, so that
        /// their values can be decoded and made.
        /// </summary>
        private void LoadDataTypes()
        {
            IEncodeableFactory factory = CoreSession.Factory;
            NamespaceTable namespaceUris = CoreSession.NamespaceUris;
            BrowseDescriptionEx subtypes = new BrowseDescriptionEx { ReferenceTypeId = ReferenceTypeIds.HasSubtype, IncludeSubtypes = false };
            Queue<NodeId> types = new Queue<NodeId>(new[] { DataTypeIds.BaseDataType });
            while (types.Count > 0)
            {
                NodeId superTypeId = types.Dequeue();
                foreach (ReferenceDescription reference in Browse(superTypeId, subtypes))
                {
                    NodeId typeId = ExpandedNodeId.ToNodeId(reference.NodeId, namespaceUris);
                    factory.AddSuperType(typeId, superTypeId);
                    types.Enqueue(typeId);
                    try
                    {
                        LoadDataType(typeId, reference.BrowseName, superTypeId);
                    }
                    catch (ServiceResultException exception)
                    {
                        Utils.Trace(exception, "The data type {0} could not be loaded.", typeId);
                    }
                }
            }
        }

        private void LoadDataType(NodeId typeId, QualifiedName browseName, NodeId superTypeId)
        {
            IEncodeableFactory factory = CoreSession.Factory;
            DataValue definitionValue = Read(new ReadValueId { NodeId = typeId, AttributeId = Attributes.DataTypeDefinition }).Wrapped;
            DataTypeDefinition definition = (definitionValue.Value as ExtensionObject)?.Body as DataTypeDefinition;
            if (definition is StructureDefinition && typeId.NamespaceIndex == 0)
            {
                return;
            }

            Dictionary<string, object> properties = Browse(typeId, new BrowseDescriptionEx { ReferenceTypeId = ReferenceTypeIds.HasProperty })
                .ToDictionary(p => p.BrowseName.Name, p => Connected.ReadValue(ExpandedNodeId.ToNodeId(p.NodeId, CoreSession.NamespaceUris)).Value);

            BaseComplexTypeInfo info;
            Type systemType;
            object optionSetValues;
            properties.TryGetValue("OptionSetValues", out optionSetValues);
            string[] optionSetNames = (optionSetValues as LocalizedText[])?.Select(text => text.Text).ToArray();
            if (definition is StructureDefinition structure)
            {
                info = new StructuredTypeInfo(structure) { OptionSetNames = optionSetNames };
                systemType = optionSetNames != null ? typeof(OptionSetValue) : structure.StructureType == StructureType.Union ? typeof(UnionStructuredValue) : typeof(StructuredValue);
                foreach (ReferenceDescription encoding in Browse(typeId, new BrowseDescriptionEx { ReferenceTypeId = ReferenceTypeIds.HasEncoding }))
                {
                    if (encoding.BrowseName.Name == "Default Binary")
                    {
                        info.BinaryEncoding = ExpandedNodeId.ToNodeId(encoding.NodeId, CoreSession.NamespaceUris);
                    }
                    else if (encoding.BrowseName.Name == "Default XML")
                    {
                        info.XmlEncoding = ExpandedNodeId.ToNodeId(encoding.NodeId, CoreSession.NamespaceUris);
                    }
                }
            }
            else
            {
                EnumDefinition enumDefinition = definition as EnumDefinition ?? EnumDefinitionOf(properties, optionSetNames);
                if (enumDefinition == null)
                {
                    return;
                }

                EnumerationType enumerationType = optionSetNames != null ? EnumerationType.OptionSet
                    : properties.ContainsKey("EnumStrings") ? EnumerationType.Strings : EnumerationType.Values;
                info = new EnumTypeInfo(enumDefinition, enumerationType) { BaseDataType = new NodeId((uint)TypeInfo.GetBuiltInType(superTypeId, factory.GetTypeTable(new Domain()))) };
                systemType = typeof(EnumValue);
            }

            info.TypeId = typeId;
            info.TypeName = new System.Xml.XmlQualifiedName(browseName.Name, CoreSession.NamespaceUris.GetString(typeId.NamespaceIndex));
            factory.AddComplexTypeInfo(info, systemType, CoreSession.NamespaceUris);
        }

        /// <summary>
        /// The definition of an enumeration from its EnumStrings, EnumValues or OptionSetValues
        /// property; null when it has none.
        /// </summary>
        private static EnumDefinition EnumDefinitionOf(Dictionary<string, object> properties, string[] optionSetNames)
        {
            object value;
            IEnumerable<EnumField> fields = null;
            if (optionSetNames != null)
            {
                fields = optionSetNames.Select((name, bit) => new EnumField { Name = name, Value = 1L << bit });
            }
            else if (properties.TryGetValue("EnumStrings", out value) && value is LocalizedText[] strings)
            {
                fields = strings.Select((text, index) => new EnumField { Name = text.Text, Value = index, DisplayName = text });
            }
            else if (properties.TryGetValue("EnumValues", out value) && value is Array values)
            {
                fields = values.Cast<object>().Select(item => item as EnumValueType ?? (item as ExtensionObject)?.Body as EnumValueType)
                    .Where(item => item != null).Select(item => new EnumField { Name = item.DisplayName.Text, Value = item.Value, DisplayName = item.DisplayName, Description = item.Description });
            }

            return fields != null ? new EnumDefinition { Fields = new EnumFieldCollection(fields) } : null;
        }
        #endregion
    }
}
