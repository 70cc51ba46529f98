namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    #region NameSpaces
    #endregion

    /// <summary>
    /// The network resource scopes.
    /// </summary>
    public enum ResourceScope
    {
        /// <summary>The connected.
        /// </summary>
        RESOURCE_CONNECTED = 1,
        /// <summary>The global.
        /// </summary>
        RESOURCE_GLOBALNET,
        /// <summary>The remembered.
        /// </summary>
        RESOURCE_REMEMBERED,
        /// <summary> The most recent files, folders, and shares. RESOURCE_RECENT
        /// </summary>
        RESOURCE_RECENT,
        /// <summary> The networks that the user is connected to. RESOURCE_CONTEXT
        /// </summary>
        RESOURCE_CONTEXT
    }
}
