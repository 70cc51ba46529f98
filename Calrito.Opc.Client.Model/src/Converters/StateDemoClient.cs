namespace Calrito.Opc.Client.Converters
{
    /// <summary>
    /// The state shown for a project item: the client State values under the same numbers, plus
    /// the in-between states shown while an item moves toward its target state.
    /// </summary>
    public enum StateDemoClient
    {
        Disconnected,
        Connecting,
        Connected,
        ConnectedKeepSubscriptions,
        Operational,
        Sampling,
        Reporting,
        Closed,
        Undefined,
        ConnectingYellow,
        DisconnectingRed
    }
}
