/*
 * Combinable bit flags for event subscription and for history read or write.
 */
using System;

namespace Calrito.Opc.Client.Properties
{
    [Flags]
    public enum EventNotifiersEnum
    {
        None = 0,
        SubscribeToEvents = 1,
        HistoryRead = 4,
        HistoryWrite = 8
    }
}
