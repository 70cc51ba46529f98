using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Opc.Ua;
using Opc.Ua.Client;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// What the toolkit does when it connects.
    /// </summary>
    public class ClientToolkitConfiguration
    {
        public ClientToolkitConfiguration()
        {
            DecodeCustomDataTypes = true;
            DecodeDataTypeDictionaries = true;
        }

        /// <summary>
        /// True to load the server's own data types on connect, so that their values come decoded.
        /// </summary>
        public bool DecodeCustomDataTypes { get; set; }

        /// <summary>
        /// True to read data type dictionaries too; the types here come from the data type
        /// definitions, so nothing reads this yet.
        /// </summary>
        public bool DecodeDataTypeDictionaries { get; set; }
    }

    /// <summary>
    /// The client application: its configuration, the sessions it made and the discovery of
    /// servers and their endpoints.
    /// </summary>
    public class ClientApplication
    {
        private readonly List<ClientSession> m_sessions = new List<ClientSession>();

        /// <summary>
        /// An application with the given configuration (a client configuration when null).
        /// </summary>
        public ClientApplication(ApplicationConfiguration configuration)
        {
            Configuration = configuration ?? new ApplicationConfiguration { ApplicationType = ApplicationType.Client };
            if (Configuration.ClientConfiguration == null)
            {
                Configuration.ClientConfiguration = new ClientConfiguration();
            }

            ClientToolkitConfiguration = new ClientToolkitConfiguration();
        }

        public ApplicationConfiguration Configuration { get; private set; }

        public ClientToolkitConfiguration ClientToolkitConfiguration { get; private set; }

        /// <summary>
        /// The sessions made and not yet disposed.
        /// </summary>
        public IList<ClientSession> CurrentSessions
        {
            get { lock (m_sessions) return m_sessions.ToList(); }
        }

        /// <summary>
        /// A session (not yet connected) with the server at the URL.
        /// </summary>
        public ClientSession CreateSession(string url, MessageSecurityMode securityMode, SecurityPolicy securityPolicy, MessageEncoding encoding, UserIdentity userIdentity, IList<string> locales)
        {
            return Add(new ClientSession(this, ClientSessionType.Normal, url, securityMode, securityPolicy, encoding, userIdentity, locales));
        }

        /// <summary>
        /// A session (not yet connected) with the server that connects to the client's URL; with
        /// an application URI, only that server.
        /// </summary>
        public ClientSession CreateReverseConnectSession(string clientUrl, string serverApplicationUri, MessageSecurityMode securityMode, SecurityPolicy securityPolicy, MessageEncoding encoding, UserIdentity userIdentity, IList<string> locales)
        {
            ClientSession session = new ClientSession(this, ClientSessionType.ReverseConnect, clientUrl, securityMode, securityPolicy, encoding, userIdentity, locales);
            session.ServerApplicationUri = string.IsNullOrEmpty(serverApplicationUri) ? null : serverApplicationUri;
            return Add(session);
        }

        private ClientSession Add(ClientSession session)
        {
            lock (m_sessions)
            {
                m_sessions.Add(session);
            }

            return session;
        }

        internal void Remove(ClientSession session)
        {
            lock (m_sessions)
            {
                m_sessions.Remove(session);
            }
        }

        /// <summary>
        /// The servers that the (discovery) server at the URL knows.
        /// </summary>
        public IList<ApplicationDescription> DiscoverServers(string discoveryUrl)
        {
            using (DiscoveryClient client = DiscoveryClient.Create(new Uri(discoveryUrl), EndpointConfiguration.Create(Configuration)))
            {
                return client.FindServers(null);
            }
        }

        /// <summary>
        /// The servers on the network, from the discovery server at the URL (the local one when
        /// null).
        /// </summary>
        public IList<ServerOnNetwork> DiscoverServersOnNetwork(string discoveryUrl)
        {
            discoveryUrl = discoveryUrl ?? Utils.Format(Configuration.ClientConfiguration.WellKnownDiscoveryUrls[0], "localhost");
            using (DiscoveryClient client = DiscoveryClient.Create(new Uri(discoveryUrl), EndpointConfiguration.Create(Configuration)))
            {
                DateTime lastCounterResetTime;
                return client.FindServersOnNetwork(0, 0, null, out lastCounterResetTime);
            }
        }

        /// <summary>
        /// The endpoints of the server at the URL, with their display fields and validation.
        /// </summary>
        public IList<EndpointDescriptionEx> GetEndpoints(string discoveryUrl)
        {
            using (DiscoveryClient client = DiscoveryClient.Create(new Uri(discoveryUrl), EndpointConfiguration.Create(Configuration)))
            {
                return client.GetEndpoints(null).Select(endpoint => new EndpointDescriptionEx(endpoint)).ToList();
            }
        }

        /// <summary>
        /// Reverse connect: waits (up to the timeout in milliseconds) for a server, of the given
        /// application URI when not null, to connect to the client's URL, and returns its
        /// endpoints.
        /// </summary>
        public IList<EndpointDescriptionEx> GetEndpoints(string clientUrl, string serverApplicationUri, int timeout)
        {
            ITransportWaitingConnection connection = WaitForReverseConnection(clientUrl, serverApplicationUri, timeout);
            using (DiscoveryClient client = DiscoveryClient.Create(Configuration, connection, EndpointConfiguration.Create(Configuration)))
            {
                return client.GetEndpoints(null).Select(endpoint => new EndpointDescriptionEx(endpoint)).ToList();
            }
        }

        /// <summary>
        /// The connection of a server that connects to the client's URL within the timeout;
        /// BadTimeout when none does.
        /// </summary>
        internal ITransportWaitingConnection WaitForReverseConnection(string clientUrl, string serverApplicationUri, int timeout)
        {
            EndpointsDescriptionSearchingState searchingState = new EndpointsDescriptionSearchingState(timeout);
            using (ReverseConnectManager manager = new ReverseConnectManager())
            {
                manager.StartService(Configuration);
                try
                {
                    return manager.WaitForConnection(new Uri(clientUrl), serverApplicationUri, searchingState.CancellationTokenSource.Token).GetAwaiter().GetResult();
                }
                catch (OperationCanceledException)
                {
                    throw ServiceResultException.Create(StatusCodes.BadTimeout, "No server connected to {0} within {1} ms.", clientUrl, timeout);
                }
                finally
                {
                    searchingState.End();
                }
            }
        }
    }
}
