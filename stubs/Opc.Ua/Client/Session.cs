// Stand-in for the OPC UA stack (Opc.Ua.Client): the client session. It reaches a server started in the same
// process by its endpoint URL (no network; a URL with no server fails with BadNotConnected) and calls its
// services: browse, read, write, call, history, subscriptions; a timer checks that the server lives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using ServerMonitoredItem = Opc.Ua.Server.MonitoredItem;
using ServerSession = Opc.Ua.Server.Session;
using ServerSubscription = Opc.Ua.Server.Subscription;
using System.Threading.Tasks;
using Opc.Ua.Server;

namespace Opc.Ua.Client
{
    public class KeepAliveEventArgs : EventArgs
    {
        /// <summary>
        /// This stub's args carry only the status; the stack's KeepAliveEventArgs also gives the
        /// server's current state and current time.
        /// </summary>
        public KeepAliveEventArgs(ServiceResult status) { Status = status; }
        public ServiceResult Status { get; private set; }
        public bool CancelKeepAlive { get; set; }
    }

    /// <summary>Named by Calrito.Opc.Ua.Sdk.Client's delegates; nothing raises it here.</summary>
    public class NotificationEventArgs : EventArgs { }

    /// <summary>Named by Calrito.Opc.Ua.Sdk.Client's delegates; nothing raises it here.</summary>
    public class PublishErrorEventArgs : EventArgs { }

    public delegate void KeepAliveEventHandler(Session session, KeepAliveEventArgs e);

    public class Session : ClientBase, IDisposable
    {
        private readonly List<Subscription> m_subscriptions = new List<Subscription>();
        private StandardServer m_server;
        private ServerSession m_session;
        private Timer m_keepAliveTimer;
        /// <summary>
        /// A fixed period in this stub; in the stack, KeepAliveInterval is a settable property of
        /// the session, with 5000 ms as its default.
        /// </summary>
        private const int KeepAliveInterval = 5000;

        private Session(ApplicationConfiguration configuration, ConfiguredEndpoint endpoint)
        {
            Configuration = configuration ?? new ApplicationConfiguration();
            ConfiguredEndpoint = endpoint;
            MessageContext = Configuration.CreateMessageContext();
            SystemContext = new SystemContext { NamespaceUris = MessageContext.NamespaceUris, EncodeableFactory = MessageContext.Factory };
            NodeCache = new NodeCache(this);
            SystemContext.TypeTable = NodeCache;
            OperationTimeout = endpoint.Configuration.OperationTimeout;
        }

        /// <summary>Connects to the endpoint's server and opens a session on it.</summary>
        public static Task<Session> Create(ApplicationConfiguration configuration, ConfiguredEndpoint endpoint, bool updateBeforeConnect, string sessionName, uint sessionTimeout, UserIdentity identity, IList<string> preferredLocales)
        {
            try
            {
                Session session = new Session(configuration, endpoint);
                if (updateBeforeConnect) session.UpdateEndpoint();
                // The sessionTimeout and preferredLocales arguments are ignored in this stub,
                // unlike the stack, which sends them to the server when it creates and activates
                // the session.
                session.Open(sessionName, identity);
                return Task.FromResult(session);
            }
            catch (Exception e)
            {
                TaskCompletionSource<Session> failed = new TaskCompletionSource<Session>();
                failed.SetException(e);
                return failed.Task;
            }
        }

        /// <summary>Reverse connect: opens the session over the connection a server made to the client's URL.</summary>
        public static Task<Session> Create(ApplicationConfiguration configuration, ITransportWaitingConnection connection, ConfiguredEndpoint endpoint, bool updateBeforeConnect, bool checkDomain, string sessionName, uint sessionTimeout, UserIdentity identity, IList<string> preferredLocales)
        {
            if (endpoint == null)
            {
                EndpointDescription description = CoreClientUtils.SelectEndpoint(connection.EndpointUrl.ToString(), false);
                endpoint = new ConfiguredEndpoint(null, description, EndpointConfiguration.Create(configuration));
            }
            return Create(configuration, endpoint, updateBeforeConnect, sessionName, sessionTimeout, identity, preferredLocales);
        }

        public ApplicationConfiguration Configuration { get; private set; }
        public ConfiguredEndpoint ConfiguredEndpoint { get; private set; }
        public EndpointDescription Endpoint { get { return ConfiguredEndpoint.Description; } }
        public string SessionName { get; private set; }
        public int OperationTimeout { get; set; }
        public bool Connected { get { return m_session != null && !m_session.Closed; } }
        public ServiceMessageContext MessageContext { get; private set; }
        public SystemContext SystemContext { get; private set; }
        public NamespaceTable NamespaceUris { get { return MessageContext.NamespaceUris; } }
        public IEncodeableFactory Factory { get { return MessageContext.Factory; } }
        public NodeCache NodeCache { get; private set; }
        public ITypeTable TypeTree { get { return NodeCache; } }
        public IEnumerable<Subscription> Subscriptions { get { lock (m_subscriptions) return m_subscriptions.ToList(); } }

        public event KeepAliveEventHandler KeepAlive;

        /// <summary>Replaces the endpoint description with the server's own for the same URL and security.</summary>
        private void UpdateEndpoint()
        {
            EndpointDescription current = Endpoint;
            EndpointDescription match = StandardServer.Connect(current.EndpointUrl).GetEndpoints().FirstOrDefault(e => e.SecurityMode == current.SecurityMode && e.SecurityPolicyUri == current.SecurityPolicyUri);
            if (match != null) ConfiguredEndpoint = new ConfiguredEndpoint(null, match, ConfiguredEndpoint.Configuration);
        }

        public void Open(string sessionName, UserIdentity identity)
        {
            StandardServer server = StandardServer.Connect(Endpoint.EndpointUrl);
            if (Endpoint.SecurityMode != MessageSecurityMode.None && Endpoint.ServerCertificate != null)
            {
                Configuration.CertificateValidator.Validate(new X509Certificate2(Endpoint.ServerCertificate));
            }
            m_session = server.SessionManager.Create(Endpoint.EndpointUrl, Endpoint.SecurityMode == MessageSecurityMode.Invalid ? MessageSecurityMode.None : Endpoint.SecurityMode, Endpoint.SecurityPolicyUri, sessionName, identity);
            m_server = server;
            SessionName = sessionName;
            FetchNamespaceTables();
            m_keepAliveTimer = new Timer(OnKeepAlive, null, KeepAliveInterval, KeepAliveInterval);
        }

        /// <summary>Reads the server's namespace array into NamespaceUris.</summary>
        public void FetchNamespaceTables()
        {
            DataValue value = ReadValue(VariableIds.Server_NamespaceArray);
            string[] uris = value.Value as string[];
            if (uris != null) NamespaceUris.Update(uris);
        }

        private void OnKeepAlive(object state)
        {
            ServiceResult status = ServiceResult.Good;
            try
            {
                ReadValue(VariableIds.Server_ServerStatus_State);
            }
            catch (ServiceResultException e)
            {
                status = e.Result;
            }
            KeepAliveEventHandler handler = KeepAlive;
            if (handler == null) return;
            KeepAliveEventArgs args = new KeepAliveEventArgs(status);
            try { handler(this, args); }
            catch (Exception e) { Utils.Trace(e, "Error while raising the KeepAlive event."); }
            if (args.CancelKeepAlive && m_keepAliveTimer != null) m_keepAliveTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>The server session, checked before each service call.</summary>
        private ServerSession Channel()
        {
            if (m_session == null || m_server == null) throw new ServiceResultException(StatusCodes.BadSessionIdInvalid, "The session is not open.");
            if (m_server.CurrentState != ServerState.Running) throw new ServiceResultException(StatusCodes.BadNotConnected, "The connection to the server was lost.");
            m_session.Touch();
            return m_session;
        }

        internal StandardServer ServerInstance { get { Channel(); return m_server; } }
        internal ServerSession ServerSession { get { return Channel(); } }

        /// <summary>
        /// Every response header here is empty, and every diagnostic collection returned beside it
        /// is empty; the stack's response header carries the server's timestamp, the request handle
        /// and the service result.
        /// </summary>
        private static ResponseHeader Response() { return new ResponseHeader(); }

        public StatusCode Close() { return Close(OperationTimeout); }

        public StatusCode Close(int timeout)
        {
            if (m_session == null) return StatusCodes.Good;
            if (m_keepAliveTimer != null) { m_keepAliveTimer.Dispose(); m_keepAliveTimer = null; }
            foreach (Subscription subscription in Subscriptions.Where(s => s.Created)) subscription.Delete(true);
            if (m_server != null) m_server.SessionManager.Close(m_session);
            m_session.Closed = true;
            return StatusCodes.Good;
        }

        public void Dispose() { Close(); }

        #region Subscriptions
        public bool AddSubscription(Subscription subscription)
        {
            lock (m_subscriptions)
            {
                if (m_subscriptions.Contains(subscription)) return false;
                subscription.Session = this;
                m_subscriptions.Add(subscription);
                return true;
            }
        }

        public bool RemoveSubscription(Subscription subscription)
        {
            if (subscription.Created) subscription.Delete(false);
            lock (m_subscriptions) return m_subscriptions.Remove(subscription);
        }
        #endregion

        #region View services
        public ResponseHeader Browse(RequestHeader requestHeader, ViewDescription view, uint requestedMaxReferencesPerNode, BrowseDescriptionCollection nodesToBrowse, out BrowseResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            ServerSession session = Channel();
            if (view != null && !NodeId.IsNull(view.ViewId) && m_server.FindNode(view.ViewId) == null) throw new ServiceResultException(StatusCodes.BadViewIdUnknown);
            if (nodesToBrowse == null || nodesToBrowse.Count == 0) throw new ServiceResultException(StatusCodes.BadNothingToDo);
            results = new BrowseResultCollection(nodesToBrowse.Select(d => m_server.Browse(session, d, requestedMaxReferencesPerNode)));
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response();
        }

        /// <summary>Browses one node; a continuation point comes back when more references wait.</summary>
        public ResponseHeader Browse(RequestHeader requestHeader, ViewDescription view, NodeId nodeToBrowse, uint maxResultsToReturn, BrowseDirection browseDirection, NodeId referenceTypeId, bool includeSubtypes, uint nodeClassMask, out byte[] continuationPoint, out ReferenceDescriptionCollection references)
        {
            BrowseResultCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            BrowseDescription description = new BrowseDescription { NodeId = nodeToBrowse, BrowseDirection = browseDirection, ReferenceTypeId = referenceTypeId, IncludeSubtypes = includeSubtypes, NodeClassMask = nodeClassMask, ResultMask = (uint)BrowseResultMask.All };
            ResponseHeader response = Browse(requestHeader, view, maxResultsToReturn, new BrowseDescriptionCollection { description }, out results, out diagnosticInfos);
            if (StatusCode.IsBad(results[0].StatusCode)) throw new ServiceResultException(results[0].StatusCode.Code);
            continuationPoint = results[0].ContinuationPoint;
            references = results[0].References;
            return response;
        }

        public ResponseHeader BrowseNext(RequestHeader requestHeader, bool releaseContinuationPoints, ByteStringCollection continuationPoints, out BrowseResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            ServerSession session = Channel();
            lock (m_server.Lock) results = new BrowseResultCollection(continuationPoints.Select(c => session.BrowseNext(c, releaseContinuationPoints, 0)));
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response();
        }

        public ResponseHeader BrowseNext(RequestHeader requestHeader, bool releaseContinuationPoint, byte[] continuationPoint, out byte[] revisedContinuationPoint, out ReferenceDescriptionCollection references)
        {
            BrowseResultCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            ResponseHeader response = BrowseNext(requestHeader, releaseContinuationPoint, new ByteStringCollection { continuationPoint }, out results, out diagnosticInfos);
            if (StatusCode.IsBad(results[0].StatusCode)) throw new ServiceResultException(results[0].StatusCode.Code);
            revisedContinuationPoint = results[0].ContinuationPoint;
            references = results[0].References;
            return response;
        }

        /// <summary>Every reference of a node that the browse options select, following continuation points.</summary>
        public ReferenceDescriptionCollection FetchReferences(NodeId nodeId)
        {
            byte[] continuationPoint;
            ReferenceDescriptionCollection references;
            // This stub browses once and drops any continuation point, unlike the stack's
            // FetchReferences, which goes on with BrowseNext until none is left.
            Browse(null, null, nodeId, 0, BrowseDirection.Both, ReferenceTypeIds.References, true, 0, out continuationPoint, out references);
            return references;
        }
        #endregion

        #region Attribute and method services
        public ResponseHeader Read(RequestHeader requestHeader, double maxAge, TimestampsToReturn timestampsToReturn, ReadValueIdCollection nodesToRead, out DataValueCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            Channel();
            if (nodesToRead == null || nodesToRead.Count == 0) throw new ServiceResultException(StatusCodes.BadNothingToDo);
            if (timestampsToReturn > TimestampsToReturn.Neither || timestampsToReturn < TimestampsToReturn.Source) throw new ServiceResultException(StatusCodes.BadTimestampsToReturnInvalid);
            results = new DataValueCollection(nodesToRead.Select(n => m_server.Read(n, timestampsToReturn)));
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response();
        }

        public DataValue ReadValue(NodeId nodeId)
        {
            DataValueCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            Read(null, 0, TimestampsToReturn.Both, new ReadValueIdCollection { new ReadValueId { NodeId = nodeId, AttributeId = Attributes.Value } }, out results, out diagnosticInfos);
            if (StatusCode.IsBad(results[0].StatusCode)) throw new ServiceResultException(results[0].StatusCode.Code);
            return results[0];
        }

        /// <summary>Reads a node's id and names; a reference type comes back as a ReferenceTypeNode.</summary>
        public Node ReadNode(NodeId nodeId)
        {
            // This stub reads only these four attributes and builds just a Node or a
            // ReferenceTypeNode; the stack's ReadNode reads the attributes of the node's class and
            // returns the matching node type, such as a VariableNode or an ObjectNode.
            uint[] attributes = { Attributes.NodeId, Attributes.NodeClass, Attributes.BrowseName, Attributes.DisplayName };
            DataValueCollection values;
            DiagnosticInfoCollection diagnosticInfos;
            Read(null, 0, TimestampsToReturn.Neither, new ReadValueIdCollection(attributes.Select(a => new ReadValueId { NodeId = nodeId, AttributeId = a })), out values, out diagnosticInfos);
            if (StatusCode.IsBad(values[0].StatusCode)) throw new ServiceResultException(values[0].StatusCode.Code);
            Dictionary<uint, DataValue> read = attributes.Select((a, i) => new { a, v = values[i] }).ToDictionary(x => x.a, x => x.v);
            Func<uint, object> get = a => StatusCode.IsBad(read[a].StatusCode) ? null : read[a].Value;
            Node node = (NodeClass)(int)get(Attributes.NodeClass) == NodeClass.ReferenceType ? new ReferenceTypeNode() : new Node();
            node.NodeId = (NodeId)get(Attributes.NodeId);
            node.BrowseName = (QualifiedName)get(Attributes.BrowseName);
            node.DisplayName = (LocalizedText)get(Attributes.DisplayName);
            return node;
        }

        public ResponseHeader Write(RequestHeader requestHeader, WriteValueCollection nodesToWrite, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            Channel();
            if (nodesToWrite == null || nodesToWrite.Count == 0) throw new ServiceResultException(StatusCodes.BadNothingToDo);
            results = new StatusCodeCollection(nodesToWrite.Select(w => m_server.Write(w)));
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response();
        }

        public ResponseHeader Call(RequestHeader requestHeader, CallMethodRequestCollection methodsToCall, out CallMethodResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            Channel();
            if (methodsToCall == null || methodsToCall.Count == 0) throw new ServiceResultException(StatusCodes.BadNothingToDo);
            results = new CallMethodResultCollection(methodsToCall.Select(m => m_server.Call(m)));
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response();
        }

        /// <summary>Calls a method and returns its output values; a bad result throws.</summary>
        public IList<object> Call(NodeId objectId, NodeId methodId, params object[] args)
        {
            CallMethodResultCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            CallMethodRequest request = new CallMethodRequest { ObjectId = objectId, MethodId = methodId, InputArguments = new VariantCollection((args ?? new object[0]).Select(a => new Variant(a))) };
            Call(null, new CallMethodRequestCollection { request }, out results, out diagnosticInfos);
            if (StatusCode.IsBad(results[0].StatusCode)) throw new ServiceResultException(results[0].StatusCode.Code);
            return results[0].OutputArguments.Select(v => v.Value).ToList();
        }
        #endregion

        #region History services
        public ResponseHeader HistoryRead(RequestHeader requestHeader, ExtensionObject historyReadDetails, TimestampsToReturn timestampsToReturn, bool releaseContinuationPoints, HistoryReadValueIdCollection nodesToRead, out HistoryReadResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            ServerSession session = Channel();
            HistoryReadDetails details = historyReadDetails != null ? historyReadDetails.Body as HistoryReadDetails : null;
            if (details == null) throw new ServiceResultException(StatusCodes.BadHistoryOperationInvalid);
            if (nodesToRead == null || nodesToRead.Count == 0) throw new ServiceResultException(StatusCodes.BadNothingToDo);
            ReadProcessedDetails processed = details as ReadProcessedDetails;
            if (processed != null && processed.AggregateType.Count != nodesToRead.Count) throw new ServiceResultException(StatusCodes.BadAggregateListMismatch);
            results = new HistoryReadResultCollection(nodesToRead.Select((n, i) => m_server.HistoryRead(session, details, timestampsToReturn, releaseContinuationPoints, n, i)));
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response();
        }

        public ResponseHeader HistoryUpdate(RequestHeader requestHeader, ExtensionObjectCollection historyUpdateDetails, out HistoryUpdateResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            ServerSession session = Channel();
            if (historyUpdateDetails == null || historyUpdateDetails.Count == 0) throw new ServiceResultException(StatusCodes.BadNothingToDo);
            results = new HistoryUpdateResultCollection(historyUpdateDetails.Select(d => d != null && d.Body is HistoryUpdateDetails
                ? m_server.HistoryUpdate(session, (HistoryUpdateDetails)d.Body) : new HistoryUpdateResult { StatusCode = StatusCodes.BadHistoryOperationInvalid }));
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response();
        }
        #endregion
    }

    /// <summary>A connection a server opened to the client for reverse connect: its server's endpoint URL.</summary>
    public interface ITransportWaitingConnection
    {
        Uri EndpointUrl { get; }
    }

    /// <summary>Waits for servers that connect to the client's URLs (reverse connect): a running server connects to every URL it was given with AddReverseConnection.</summary>
    public class ReverseConnectManager : IDisposable
    {
        private class WaitingConnection : ITransportWaitingConnection
        {
            public Uri EndpointUrl { get; set; }
        }

        private readonly List<Uri> m_endpoints = new List<Uri>();

        public void AddEndpoint(Uri endpointUrl) { lock (m_endpoints) if (!m_endpoints.Contains(endpointUrl)) m_endpoints.Add(endpointUrl); }

        /// <summary>
        /// An empty body in this stub; the stack opens listeners here for the reverse-connect URLs
        /// in the configuration. A server is found here only by WaitForConnection polling the
        /// running in-process servers.
        /// </summary>
        public void StartService(ApplicationConfiguration configuration) { }

        /// <summary>The connection of the first server (with the URI, when one is given) that connects to the URL; cancelling ends the wait.</summary>
        public async Task<ITransportWaitingConnection> WaitForConnection(Uri endpointUrl, string serverUri, CancellationToken ct = default(CancellationToken))
        {
            AddEndpoint(endpointUrl);
            while (true)
            {
                StandardServer server = StandardServer.RunningServers().FirstOrDefault(s => s.ConnectsTo(endpointUrl.ToString()) && (serverUri == null || s.Configuration.ApplicationUri == serverUri));
                if (server != null && server.Configuration.ServerConfiguration.BaseAddresses.Count > 0)
                {
                    return new WaitingConnection { EndpointUrl = new Uri(server.Configuration.ServerConfiguration.BaseAddresses[0]) };
                }
                await Task.Delay(50, ct);
            }
        }

        public void Dispose() { }
    }

    /// <summary>
    /// Browses one node at a time with fixed options; continued browses are followed to the end. Without
    /// ContinueUntilDone, MoreReferences is asked before each further page and may cancel the rest.
    /// </summary>
    public class Browser
    {
        public Browser(Session session)
        {
            Session = session;
            BrowseDirection = BrowseDirection.Forward;
            ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences;
            IncludeSubtypes = true;
            ResultMask = (uint)BrowseResultMask.All;
        }

        public Session Session { get; set; }
        public ViewDescription View { get; set; }
        public uint MaxReferencesReturned { get; set; }
        public BrowseDirection BrowseDirection { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IncludeSubtypes { get; set; }
        public uint NodeClassMask { get; set; }
        public uint ResultMask { get; set; }
        public bool ContinueUntilDone { get; set; }
        public event BrowserEventHandler MoreReferences;

        public ReferenceDescriptionCollection Browse(NodeId nodeId)
        {
            if (Session == null) throw new ServiceResultException(StatusCodes.BadServerNotConnected, "Cannot browse if not connected to a server.");
            BrowseResultCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            BrowseDescription description = new BrowseDescription { NodeId = nodeId, BrowseDirection = BrowseDirection, ReferenceTypeId = ReferenceTypeId, IncludeSubtypes = IncludeSubtypes, NodeClassMask = NodeClassMask, ResultMask = ResultMask };
            Session.Browse(null, View, MaxReferencesReturned, new BrowseDescriptionCollection { description }, out results, out diagnosticInfos);
            if (StatusCode.IsBad(results[0].StatusCode)) throw new ServiceResultException(results[0].StatusCode.Code);
            ReferenceDescriptionCollection references = new ReferenceDescriptionCollection(results[0].References);
            byte[] continuationPoint = results[0].ContinuationPoint;
            while (continuationPoint != null)
            {
                BrowserEventArgs args = new BrowserEventArgs();
                if (!ContinueUntilDone && MoreReferences != null) MoreReferences(this, args);
                ReferenceDescriptionCollection more;
                Session.BrowseNext(null, args.Cancel, continuationPoint, out continuationPoint, out more);
                if (args.Cancel) break;
                references.AddRange(more);
            }
            return references;
        }
    }

    public delegate void BrowserEventHandler(Browser sender, BrowserEventArgs e);

    /// <summary>Asks a MoreReferences handler whether a browse goes on; Cancel stops it with the references read so far.</summary>
    public class BrowserEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>Asks a server at a discovery URL for its endpoints and for the servers it knows.</summary>
    public class DiscoveryClient : IDisposable
    {
        private readonly StandardServer m_server;

        private DiscoveryClient(Uri discoveryUrl)
        {
            m_server = StandardServer.Connect(discoveryUrl.ToString());
        }

        public static DiscoveryClient Create(Uri discoveryUrl) { return new DiscoveryClient(discoveryUrl); }
        /// <summary>
        /// The EndpointConfiguration is ignored in this stub; the stack uses it to set up the
        /// channel, for example its timeouts.
        /// </summary>
        public static DiscoveryClient Create(Uri discoveryUrl, EndpointConfiguration configuration) { return new DiscoveryClient(discoveryUrl); }
        public static DiscoveryClient Create(ApplicationConfiguration application, ITransportWaitingConnection connection, EndpointConfiguration configuration) { return new DiscoveryClient(connection.EndpointUrl); }

        private StandardServer Server
        {
            get
            {
                if (m_server.CurrentState != ServerState.Running) throw new ServiceResultException(StatusCodes.BadNotConnected, "The connection to the server was lost.");
                return m_server;
            }
        }

        public EndpointDescriptionCollection GetEndpoints(StringCollection profileUris)
        {
            return new EndpointDescriptionCollection(Server.GetEndpoints().Where(e => profileUris == null || profileUris.Count == 0 || profileUris.Contains(e.TransportProfileUri)));
        }

        public ApplicationDescriptionCollection FindServers(StringCollection serverUris) { return Server.FindServers(serverUris); }

        public ServerOnNetworkCollection FindServersOnNetwork(uint startingRecordId, uint maxRecordsToReturn, StringCollection serverCapabilityFilter, out DateTime lastCounterResetTime)
        {
            lastCounterResetTime = Server.StartTime;
            return Server.FindServersOnNetwork(startingRecordId, maxRecordsToReturn, serverCapabilityFilter);
        }

        public void Dispose() { }
    }

    public static class CoreClientUtils
    {
        /// <summary>The endpoint of the server at the URL: the most secure one when security is wanted, else one without security.</summary>
        public static EndpointDescription SelectEndpoint(string discoveryUrl, bool useSecurity, int operationTimeout = -1)
        {
            using (DiscoveryClient client = DiscoveryClient.Create(new Uri(discoveryUrl)))
            {
                EndpointDescriptionCollection endpoints = client.GetEndpoints(null);
                // The operationTimeout argument is ignored in this stub; the stack's
                // SelectEndpoint uses it for the discovery request.
                EndpointDescription selected = useSecurity ? endpoints.OrderByDescending(e => e.SecurityLevel).ThenByDescending(e => e.SecurityMode).FirstOrDefault()
                    : endpoints.FirstOrDefault(e => e.SecurityMode == MessageSecurityMode.None);
                if (selected == null) throw ServiceResultException.Create(StatusCodes.BadSecurityPolicyRejected, "The server at {0} has no suitable endpoint.", discoveryUrl);
                return selected;
            }
        }
    }
}
