using System.Collections.Generic;
using Opc.Ua;
using Opc.Ua.Client;

namespace Calrito.Opc.Ua.Sdk.Client
{
    /// <summary>
    /// A delegate used to handle notification events.
    /// </summary>
    public delegate void FastDataChangeNotificationEventHandler(
        Subscription subscription,
        DataChangeNotification notification,
        IList<string> stringTable
        );
}
