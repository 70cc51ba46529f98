using System.Collections.Generic;
using Opc.Ua;
using Opc.Ua.Client;

namespace Calrito.Opc.Ua.Sdk.Client
{
    /// <summary>
    /// A delegate used to handle events.
    /// </summary>
    public delegate void FastEventNotificationEventHandler(
        Subscription subscription,
        EventNotificationList notification,
        IList<string> stringTable
        );
}
