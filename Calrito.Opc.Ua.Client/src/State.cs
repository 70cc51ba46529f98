namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// The states of a session, subscription or monitored item on its way to its target state.
    /// </summary>
    public enum State
    {
        /// <summary>Nothing exists on the server.</summary>
        Disconnected,
        /// <summary>On the way from one state to another.</summary>
        Connecting,
        /// <summary>A session or subscription exists on the server but is not active.</summary>
        Connected,
        /// <summary>A session is connected and keeps its subscriptions as they are.</summary>
        ConnectedKeepSubscriptions,
        /// <summary>A session or subscription is active (a subscription publishes).</summary>
        Operational,
        /// <summary>A monitored item exists on the server and samples without reporting (or is disabled).</summary>
        Sampling,
        /// <summary>A monitored item reports its notifications.</summary>
        Reporting,
        /// <summary>A session was closed for good; it cannot be used again.</summary>
        Closed
    }

    /// <summary>
    /// The kinds of client session.
    /// </summary>
    public enum ClientSessionType
    {
        /// <summary>The client connects to the server's endpoint.</summary>
        Normal,
        /// <summary>The server connects back to the client's endpoint.</summary>
        ReverseConnect
    }
}
