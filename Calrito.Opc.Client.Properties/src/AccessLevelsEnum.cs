/*
 * Combinable bit flags for access rights on a value; for example CurrentRead | HistoryRead gives
 * 5.
 */
using System;

namespace Calrito.Opc.Client.Properties
{
    [Flags]
    public enum AccessLevelsEnum
    {
        None = 0,
        CurrentRead = 1,
        CurrentWrite = 2,
        HistoryRead = 4,
        HistoryWrite = 8,
        SemanticChange = 16,
        StatusWrite = 32,
        TimestampWrite = 64
    }
}
