using System;
using System.Collections.Generic;
using System.Linq;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Ua.Client;
using Calrito.Opc.Ua.Client.Nodes;
using Opc.Ua;

namespace Calrito.Opc.Client.Services
{
    /// <summary>
    /// This class implements methods of IServerServices interface.
    /// </summary>
    public class ServerServices : IServerServices
    {
        /// <summary>
        /// signleton instance
        /// </summary>
        public static IServerServices Instance = new ServerServices();

        #region Interface

        /// <summary>
        /// Converts ExpandedNodeId to NodeId and browses it
        /// </summary>
        /// <param name="session">ClientSession</param>
        /// <param name="expandedNodeId">ExpandedNodeId</param>
        /// <returns>list of ReferenceDescriptionEx</returns>
        public IList<ReferenceDescriptionEx> Browse(ClientSession session, ExpandedNodeId expandedNodeId)
        {
            // Namespace URIs of the session turn the expanded id into a local NodeId.
            var nodeId = ExpandedNodeId.ToNodeId(expandedNodeId, session.CoreSession.NamespaceUris);
            return Browse(session, nodeId, new BrowseDescriptionEx());
        }

        /// <summary>
        /// Browse
        /// </summary>
        /// <param name="session">ClientSession</param>
        /// <param name="nodeId">NodeId</param>
        /// <returns>list of ReferenceDescriptionEx</returns>
        public IList<ReferenceDescriptionEx> Browse(ClientSession session, NodeId nodeId)
        {
            return Browse(session, nodeId, new BrowseDescriptionEx());
        }

        /// <summary>
        /// Browse
        /// </summary>
        /// <param name="session">ClientSession</param>
        /// <param name="nodeId">NodeId</param>
        /// <param name="browseOptions">BrowseDescriptionEx</param>
        /// <returns>list of ReferenceDescriptionEx</returns>
        public IList<ReferenceDescriptionEx> Browse(ClientSession session, NodeId nodeId, BrowseDescriptionEx browseOptions)
        {
            try
            {
                var nodes = session.Browse(nodeId, browseOptions);

                var cnt = nodes == null ? 0 : nodes.Count;
                var info = string.Format(
                    "Browse result for NodeId {0} returned {1} result(s)",
                    nodeId, 
                    cnt);

                // The count is logged before sorting; a null result is logged as 0.
                ApplicationManagement.Log(TraceMasks.Information, "ServerServices.Browse", info);

                if (ApplicationManagement.ApplicationSettings.AreNodesOrdered)
                {
                    // Sorting is optional per settings; null browse names sort first.
                    nodes = nodes?.OrderBy(r => r.BrowseName?.Name).ToList();
                }

                // May return null when the session returns null, unlike the error path.
                return nodes;
            }
            catch (Exception ex)
            {
                // Any browse failure is logged and swallowed, and an empty list returned.
                ApplicationManagement.Log(TraceMasks.Error, "ServerServices.Browse", "Browse error: " + ex.Message, ex);
            }
            return new List<ReferenceDescriptionEx>();
        }

        /// <summary>
        /// ReadNode
        /// </summary>
        /// <param name="session">ClientSession</param>
        /// <param name="nodeId">NodeId</param>
        /// <returns>the node read, or null when it is of another class than T</returns>
        public T ReadNode<T>(ClientSession session, NodeId nodeId) where T : BaseNode
        {
            return session.ReadNode(nodeId) as T;
        }

        /// <summary>
        /// GetMessage extends exceptions message with Reason and StatusCode params
        /// </summary>
        /// <param name="message">string</param>
        /// <param name="reason">string</param>
        /// <param name="statusCode">string</param>
        /// <returns>string</returns>
        public string GetMessage(string message, string reason, string statusCode)
        {
            return string.Format("{0}.\nReason: {1}\nStatus Code: {2}", message, reason, statusCode);
        }

        /// <summary>
        /// HasName
        /// </summary>
        /// <param name="session">ClientSession</param>
        /// <param name="nodeId">NodeId</param>
        /// <param name="name">string</param>
        /// <returns>bool</returns>
        public bool HasName(ClientSession session, NodeId nodeId, string name)
        {
            // Matches the exact, case-sensitive browse name among the direct children of nodeId; a
            // child with a null BrowseName throws here.
            var node = Browse(session, nodeId).FirstOrDefault(x => x.BrowseName.Name == name);
            if (node == null)
            {
                return false;
            }
            return true;
        }

        #endregion

    }
}
