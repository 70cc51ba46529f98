#region Using Directives

using Opc.Ua;
using Opc.Ua.Client;

#endregion

namespace Calrito.Opc.Ua.Sdk.Sample.Controls
{
    /// <summary>
    /// Reads and updates the history of a node through a session, one node per request.
    /// </summary>
    public class HistoricalAccessClient
    {
        /// <summary>
        /// Creates the client for the given session.
        /// </summary>
        public HistoricalAccessClient(Session session)
        {
            Session = session;
        }

        /// <summary>
        /// The session that carries the requests.
        /// </summary>
        public Session Session { get; private set; }

        /// <summary>
        /// Reads the history of one node, or with releaseContinuationPoints frees its continuation
        /// point. The node's own status is in the result; a failed request throws.
        /// </summary>
        public HistoryReadResult HistoryRead(HistoryReadDetails details, TimestampsToReturn timestampsToReturn, bool releaseContinuationPoints, HistoryReadValueId nodeToRead)
        {
            HistoryReadValueIdCollection nodesToRead = new HistoryReadValueIdCollection();
            nodesToRead.Add(nodeToRead);

            HistoryReadResultCollection results = null;
            DiagnosticInfoCollection diagnosticInfos = null;
            Session.HistoryRead(null, new ExtensionObject(details), timestampsToReturn, releaseContinuationPoints, nodesToRead, out results, out diagnosticInfos);
            ClientBase.ValidateResponse(results, nodesToRead);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToRead);
            return results[0];
        }

        /// <summary>
        /// Sends one history update (insert, replace, update or delete) and returns its result; a
        /// failed request throws.
        /// </summary>
        public HistoryUpdateResultCollection HistoryUpdate(HistoryUpdateDetails details)
        {
            ExtensionObjectCollection historyUpdateDetails = new ExtensionObjectCollection();
            historyUpdateDetails.Add(new ExtensionObject(details));

            HistoryUpdateResultCollection results = null;
            DiagnosticInfoCollection diagnosticInfos = null;
            Session.HistoryUpdate(null, historyUpdateDetails, out results, out diagnosticInfos);
            ClientBase.ValidateResponse(results, historyUpdateDetails);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, historyUpdateDetails);
            return results;
        }
    }
}
