using Opc.Ua.Client;
namespace Calrito.Opc.Ua.Sdk.Client
{
    /// <summary>
    /// A delegate used to handle keep alive events.
    /// </summary>
    public delegate void KeepAliveEventHandler(Session session, KeepAliveEventArgs e);
}
