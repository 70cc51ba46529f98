using Opc.Ua.Client;
namespace Calrito.Opc.Ua.Sdk.Client
{
    /// <summary>
    /// A delegate used to handle publish error events.
    /// </summary>
    public delegate void PublishErrorEventHandler(Session session, PublishErrorEventArgs e);
}
