using Opc.Ua.Client;
namespace Calrito.Opc.Ua.Sdk.Client
{
    /// <summary>
    /// A delegate used to notify state changed events.
    /// </summary>
    public delegate void SubscriptionStateChangedEventHandler(Subscription subscription, SubscriptionStateChangedEventArgs e);
}
