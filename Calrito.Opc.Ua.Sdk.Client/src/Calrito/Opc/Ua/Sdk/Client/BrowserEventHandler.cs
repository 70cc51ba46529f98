using Opc.Ua.Client;
namespace Calrito.Opc.Ua.Sdk.Client
{
    /// <summary>
    /// A delegate used to handle browser events.
    /// </summary>
    public delegate void BrowserEventHandler(Browser sender, BrowserEventArgs e);
}
