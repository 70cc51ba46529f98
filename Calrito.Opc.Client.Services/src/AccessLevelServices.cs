/*
 * Translates between an OPC UA access-level bit mask and the single AccessLevels flags.
 * GetAccessLevels splits a mask into its set flags, AddMask sets one flag, RemoveMask clears one,
 * and HasMask tests one. All four recognise only the seven single flags named in their switches,
 * and any other byte is ignored or reported false. No state is kept, so callers must store the
 * returned mask.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Opc.Ua;

namespace Calrito.Opc.Client.Services
{
    public static class AccessLevelServices
    {
        /// <summary>
        /// Returns the value of each flag set in accessLevel, in the order reflection lists the
        /// constants; CurrentRead | HistoryRead yields those two values, and a mask of zero gives
        /// an empty list.
        /// </summary>
        public static IList<uint> GetAccessLevels(uint accessLevel)
        {
            var result = new List<uint>();

            // Every const field of AccessLevels is taken and its value unboxed as a byte.
            var accessLevels = typeof (AccessLevels)
                .GetFields()
                .Where(x => x.IsStatic && x.IsLiteral);
            foreach (var al in accessLevels)
            {
                // CurrentReadOrWrite is a combined value and is skipped here, and HasMask has no
                // case for it either, so only single flags are returned.
                if (
                    ((byte) al.GetValue(null) != AccessLevels.CurrentReadOrWrite &&
                      HasMask((byte) al.GetValue(null), accessLevel)))
                {
                    result.Add((uint) (byte) al.GetValue(null));
                }
            }

            return result;
        }

        /// <summary>
        /// Ors the flag in only when accessLevels is exactly one known flag, and setting a flag
        /// that is already set changes nothing. The compound assignment alters only the parameter
        /// copy, so the caller sees the result only through the return value.
        /// </summary>
        public static uint AddMask(byte accessLevels, uint mask)
        {
            switch (accessLevels)
            {
                    case AccessLevels.CurrentRead:
                        return mask |= AccessLevels.CurrentRead;
                    case AccessLevels.CurrentWrite:
                        return mask |= AccessLevels.CurrentWrite;
                    case AccessLevels.HistoryRead:
                        return mask |= AccessLevels.HistoryRead;
                    case AccessLevels.HistoryWrite:
                        return mask |= AccessLevels.HistoryWrite;
                    case AccessLevels.SemanticChange:
                        return mask |= AccessLevels.SemanticChange;
                    case AccessLevels.StatusWrite:
                        return mask |= AccessLevels.StatusWrite;
                    case AccessLevels.TimestampWrite:
                        return mask |= AccessLevels.TimestampWrite;
                // Unknown or combined bytes such as CurrentReadOrWrite leave the mask unchanged.
                default:
                        return mask;
            }
        }

        /// <summary>
        /// Clears the bit named by accessLevels in mask; a flag that is not set leaves the mask
        /// unchanged.
        /// </summary>
        public static uint RemoveMask(byte accessLevels, uint mask)
        {
            // The XOR below toggles rather than clears, so this guard keeps it from turning on a
            // bit that was off.
            if (!HasMask(accessLevels, mask)) return mask;
            switch (accessLevels)
            {
                case AccessLevels.CurrentRead:
                    return mask ^= AccessLevels.CurrentRead;
                case AccessLevels.CurrentWrite:
                    return mask ^= AccessLevels.CurrentWrite;
                case AccessLevels.HistoryRead:
                    return mask ^= AccessLevels.HistoryRead;
                case AccessLevels.HistoryWrite:
                    return mask ^= AccessLevels.HistoryWrite;
                case AccessLevels.SemanticChange:
                    return mask ^= AccessLevels.SemanticChange;
                case AccessLevels.StatusWrite:
                    return mask ^= AccessLevels.StatusWrite;
                case AccessLevels.TimestampWrite:
                    return mask ^= AccessLevels.TimestampWrite;
                default:
                    return mask;
            }
        }

        /// <summary>
        /// Tests the single flags that AddMask and RemoveMask know; any other value reports false.
        /// </summary>
        public static bool HasMask(byte accessLevels, uint mask)
        {
            switch (accessLevels)
            {
                case AccessLevels.CurrentRead:
                    return (mask & AccessLevels.CurrentRead) != 0;
                case AccessLevels.CurrentWrite:
                    return (mask & AccessLevels.CurrentWrite) != 0;
                case AccessLevels.HistoryRead:
                    return (mask & AccessLevels.HistoryRead) != 0;
                case AccessLevels.HistoryWrite:
                    return (mask & AccessLevels.HistoryWrite) != 0;
                case AccessLevels.SemanticChange:
                    return (mask & AccessLevels.SemanticChange) != 0;
                case AccessLevels.StatusWrite:
                    return (mask & AccessLevels.StatusWrite) != 0;
                case AccessLevels.TimestampWrite:
                    return (mask & AccessLevels.TimestampWrite) != 0;
                default:
                    return false;
            }
        }
    }
}
