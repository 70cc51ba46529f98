namespace Calrito.Opc.Client.Model.Interfaces
{
    /// <summary>
    /// Possible item status
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Everithing is OK form the last variant update
        /// </summary>
        Good,

        /// <summary>
        /// Something happends but the value is still usfull
        /// </summary>
        Uncertain,

        /// <summary>
        /// Update did not happend - connection to the server is broken
        /// </summary>
        Bad 
    }
}
