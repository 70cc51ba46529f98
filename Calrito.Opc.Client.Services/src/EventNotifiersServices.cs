/*
 * Reads and edits an OPC UA EventNotifier bit mask. AddMask sets one of the three known flags,
 * RemoveMask clears one, HasMask tests one, and GetEventNotifiers lists the matches. Each method
 * returns a new value and keeps no state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Opc.Ua;

namespace Calrito.Opc.Client.Services
{
    public static class EventNotifiersServices
    {
        /// <summary>
        /// Walks the const fields declared on AccessLevels and keeps each value that HasMask
        /// matches to one of the three EventNotifiers flags set in eNotifier. Anything HasMask does
        /// not recognise is left out.
        /// </summary>
        public static IList<uint> GetEventNotifiers(uint eNotifier)
        {
            var result = new List<uint>();

            var accessLevels = typeof(AccessLevels)
                .GetFields()
                .Where(x => x.IsStatic && x.IsLiteral);
            foreach (var al in accessLevels)
            {
                if ( HasMask((byte)al.GetValue(null), eNotifier))
                {
                    result.Add((uint)(byte)al.GetValue(null));
                }
            }

            return result;
        }

        public static uint AddMask(byte eventNotifiers, uint mask)
        {
            switch (eventNotifiers)
            {
                case EventNotifiers.HistoryRead:
                    return mask |= EventNotifiers.HistoryRead;
                case EventNotifiers.HistoryWrite:
                    return mask |= EventNotifiers.HistoryWrite;
                case EventNotifiers.SubscribeToEvents:
                    return mask |= EventNotifiers.SubscribeToEvents;
                // Any other byte, including a combination of flags, returns mask unchanged.
                default:
                    return mask;
            }
        }

        /// <summary>
        /// Clears the flag; removing an unset flag leaves the mask unchanged.
        /// </summary>
        public static uint RemoveMask(byte eventNotifiers, uint mask)
        {
            // The guard is needed because the XOR toggles, and without it, removing an unset flag
            // would set it.
            if (!HasMask(eventNotifiers, mask)) return mask;
            switch (eventNotifiers)
            {
                case EventNotifiers.HistoryRead:
                    return mask ^= EventNotifiers.HistoryRead;
                case EventNotifiers.HistoryWrite:
                    return mask ^= EventNotifiers.HistoryWrite;
                case EventNotifiers.SubscribeToEvents:
                    return mask ^= EventNotifiers.SubscribeToEvents;
                default:
                    return mask;
            }
        }

        public static bool HasMask(byte eventNotifiers, uint mask)
        {
            switch (eventNotifiers)
            {
                    case EventNotifiers.HistoryRead:
                        // The &= changes only the local copy of mask, so the caller's value is
                        // untouched.
                        return (mask &= EventNotifiers.HistoryRead) != 0;
                    case EventNotifiers.HistoryWrite:
                        return (mask &= EventNotifiers.HistoryWrite) != 0;
                    case EventNotifiers.SubscribeToEvents:
                        return (mask &= EventNotifiers.SubscribeToEvents) != 0;
                    default:
                        return false;
            }
        }
    }
}
