// Stand-in for the OPC UA stack (Opc.Ua): the status codes the code and the stand-in name, with the
// values of the OPC UA specification (StatusCode.csv), and their symbolic names.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Opc.Ua
{
    public static class StatusCodes
    {
        public const uint Good = 0x00000000;
        public const uint Uncertain = 0x40000000;
        public const uint Bad = 0x80000000;
        public const uint BadUnexpectedError = 0x80010000;
        public const uint BadInternalError = 0x80020000;
        public const uint BadOutOfMemory = 0x80030000;
        public const uint BadResourceUnavailable = 0x80040000;
        public const uint BadCommunicationError = 0x80050000;
        public const uint BadEncodingError = 0x80060000;
        public const uint BadDecodingError = 0x80070000;
        public const uint BadEncodingLimitsExceeded = 0x80080000;
        public const uint BadUnknownResponse = 0x80090000;
        public const uint BadTimeout = 0x800A0000;
        public const uint BadServiceUnsupported = 0x800B0000;
        public const uint BadShutdown = 0x800C0000;
        public const uint BadServerNotConnected = 0x800D0000;
        public const uint BadServerHalted = 0x800E0000;
        public const uint BadNothingToDo = 0x800F0000;
        public const uint BadTooManyOperations = 0x80100000;
        public const uint BadDataTypeIdUnknown = 0x80110000;
        public const uint BadCertificateInvalid = 0x80120000;
        public const uint BadUserAccessDenied = 0x801F0000;
        public const uint BadIdentityTokenInvalid = 0x80200000;
        public const uint BadIdentityTokenRejected = 0x80210000;
        public const uint BadSessionIdInvalid = 0x80250000;
        public const uint BadSessionClosed = 0x80260000;
        public const uint BadSessionNotActivated = 0x80270000;
        public const uint BadSubscriptionIdInvalid = 0x80280000;
        public const uint BadTimestampsToReturnInvalid = 0x802B0000;
        public const uint BadNodeIdInvalid = 0x80330000;
        public const uint BadNodeIdUnknown = 0x80340000;
        public const uint BadAttributeIdInvalid = 0x80350000;
        public const uint BadIndexRangeInvalid = 0x80360000;
        public const uint BadIndexRangeNoData = 0x80370000;
        public const uint BadDataEncodingInvalid = 0x80380000;
        public const uint BadDataEncodingUnsupported = 0x80390000;
        public const uint BadNotReadable = 0x803A0000;
        public const uint BadNotWritable = 0x803B0000;
        public const uint BadOutOfRange = 0x803C0000;
        public const uint BadNotSupported = 0x803D0000;
        public const uint BadNotFound = 0x803E0000;
        public const uint BadNotImplemented = 0x80400000;
        public const uint BadMonitoringModeInvalid = 0x80410000;
        public const uint BadMonitoredItemIdInvalid = 0x80420000;
        public const uint BadMonitoredItemFilterInvalid = 0x80430000;
        public const uint BadMonitoredItemFilterUnsupported = 0x80440000;
        public const uint BadFilterNotAllowed = 0x80450000;
        public const uint BadEventFilterInvalid = 0x80470000;
        public const uint BadContentFilterInvalid = 0x80480000;
        public const uint BadContinuationPointInvalid = 0x804A0000;
        public const uint BadNoContinuationPoints = 0x804B0000;
        public const uint BadReferenceTypeIdInvalid = 0x804C0000;
        public const uint BadBrowseDirectionInvalid = 0x804D0000;
        public const uint BadSecurityModeRejected = 0x80540000;
        public const uint BadSecurityPolicyRejected = 0x80550000;
        public const uint BadNoMatch = 0x806F0000;
        public const uint BadHistoryOperationInvalid = 0x80710000;
        public const uint BadHistoryOperationUnsupported = 0x80720000;
        public const uint BadWriteNotSupported = 0x80730000;
        public const uint BadTypeMismatch = 0x80740000;
        public const uint BadMethodInvalid = 0x80750000;
        public const uint BadArgumentsMissing = 0x80760000;
        public const uint BadTooManySubscriptions = 0x80770000;
        public const uint BadNoSubscription = 0x80790000;
        public const uint BadTcpEndpointUrlInvalid = 0x80830000;
        public const uint BadNotConnected = 0x808A0000;
        public const uint BadNoData = 0x809B0000;
        public const uint BadEntryExists = 0x809F0000;
        public const uint BadNoEntryExists = 0x80A00000;
        public const uint GoodEntryInserted = 0x00A20000;
        public const uint GoodEntryReplaced = 0x00A30000;
        public const uint GoodNoData = 0x00A50000;
        public const uint GoodMoreData = 0x00A60000;
        public const uint BadInvalidArgument = 0x80AB0000;
        public const uint BadConnectionRejected = 0x80AC0000;
        public const uint BadConnectionClosed = 0x80AE0000;
        public const uint BadInvalidState = 0x80AF0000;
        public const uint BadTooManyArguments = 0x80E50000;
        public const uint BadCertificateUntrusted = 0x801A0000;
        public const uint BadBrowseNameInvalid = 0x80600000;
        public const uint BadViewIdUnknown = 0x806B0000;
        public const uint BadConfigurationError = 0x80890000;
        public const uint BadAggregateListMismatch = 0x80D40000;
        public const uint BadAggregateNotSupported = 0x80D50000;
        public const uint BadNotExecutable = 0x81110000;

        /// <summary>
        /// Names come only from the constants declared above. For any other code in the OPC UA
        /// specification, GetBrowseName gives an empty string, GetIdentifier gives 0 and
        /// GetBrowseNames leaves the name out. The OPC UA stack's StatusCodes instead defines every
        /// code in the specification.
        /// </summary>
        private static readonly Dictionary<uint, string> s_names = typeof(StatusCodes)
            .GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral)
            .ToDictionary(f => (uint)f.GetValue(null), f => f.Name);

        /// <summary>The symbolic name of a code (its info bits ignored), or an empty string.</summary>
        public static string GetBrowseName(uint code)
        {
            string name;
            return s_names.TryGetValue(code & 0xFFFF0000, out name) ? name : string.Empty;
        }

        /// <summary>The code with the given symbolic name, or 0.</summary>
        public static uint GetIdentifier(string browseName)
        {
            return s_names.Where(p => p.Value == browseName).Select(p => p.Key).FirstOrDefault();
        }

        public static string[] GetBrowseNames() { return s_names.Values.ToArray(); }
    }
}
