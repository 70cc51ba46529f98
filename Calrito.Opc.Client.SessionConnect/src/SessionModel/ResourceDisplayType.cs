namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    #region NameSpaces
    #endregion

    /// <summary>
    /// The types that can be displayed underneath a resource.
    /// </summary>
    public enum ResourceDisplayType
    {
        /// <summary>Generic.
        /// </summary>
        RESOURCEDISPLAYTYPE_GENERIC = 0,
        /// <summary>Domain.
        /// </summary>
        RESOURCEDISPLAYTYPE_DOMAIN,
        /// <summary>Server.
        /// </summary>
        RESOURCEDISPLAYTYPE_SERVER,
        /// <summary>Share.
        /// </summary>
        RESOURCEDISPLAYTYPE_SHARE,
        /// <summary>File.
        /// </summary>
        RESOURCEDISPLAYTYPE_FILE,
        /// <summary>Group.
        /// </summary>
        RESOURCEDISPLAYTYPE_GROUP,
        /// <summary>Network.
        /// </summary>
        RESOURCEDISPLAYTYPE_NETWORK,
        /// <summary>Root.
        /// </summary>
        RESOURCEDISPLAYTYPE_ROOT,
        /// <summary>Shareadmin.
        /// </summary>
        RESOURCEDISPLAYTYPE_SHAREADMIN,
        /// <summary>Directory.
        /// </summary>
        RESOURCEDISPLAYTYPE_DIRECTORY,
        /// <summary>Tree.
        /// </summary>
        RESOURCEDISPLAYTYPE_TREE,
        /// <summary>NdsContainer.
        /// </summary>
        RESOURCEDISPLAYTYPE_NDSCONTAINER
    }
}
