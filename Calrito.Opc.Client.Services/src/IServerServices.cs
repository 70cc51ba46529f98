namespace Calrito.Opc.Client.Services
{
    #region Using Directives

    using System.Collections.Generic;
    using Ua.Client;
    using Ua.Client.Nodes;
    using global::Opc.Ua;

    #endregion

    /// <summary>
    ///     Provides basic reading and browsing functionality provided by OPC UA servers.
    /// </summary>
    public interface IServerServices
    {
        /// <summary>
        ///     Browses the specified parent node using the browse options provided.
        /// </summary>
        /// <param name="session">The client session.</param>
        /// <param name="expandedNodeId">The expanded nodeId.</param>
        /// <returns>
        ///     The collection of references provided by the client server interface.
        /// </returns>
        IList<ReferenceDescriptionEx> Browse(ClientSession session, ExpandedNodeId expandedNodeId);

        /// <summary>
        ///     Browses the specified parent node using the browse options provided.
        /// </summary>
        /// <param name="session">The client session.</param>
        /// <param name="nodeId">The parent node ID.</param>
        /// <returns>The collection of references provided by the client server interface.</returns>
        IList<ReferenceDescriptionEx> Browse(ClientSession session, NodeId nodeId);

        /// <summary>
        ///     Browses the specified parent node using the browse options provided.
        /// </summary>
        /// <param name="session">The client session.</param>
        /// <param name="nodeId">The parent node ID.</param>
        /// <param name="browseOptions">The browse options provided.</param>
        /// <returns>The collection of references provided by the client server interface.</returns>
        IList<ReferenceDescriptionEx> Browse(ClientSession session, NodeId nodeId, BrowseDescriptionEx browseOptions);

        /// <summary>
        /// Reads the specified node.
        /// </summary>
        /// <typeparam name="T">The type of the node. Must be derived from <see cref="BaseNode"/></typeparam>
        /// <param name="session">The session.</param>
        /// <param name="nodeId">The nodeId.</param>
        /// <returns>The <see cref="BaseNode"/>.</returns>
        T ReadNode<T>(ClientSession session, NodeId nodeId) where T : BaseNode;

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="reason">The reason.</param>
        /// <param name="statusCode">The status code.</param>
        /// <returns>System.String.</returns>
        string GetMessage(string message, string reason, string statusCode);

        /// <summary>
        /// Checks if nodeId has name.
        /// </summary>
        bool HasName(ClientSession session, NodeId nodeId, string name);
    }
}
