namespace Calrito.Opc.Client.Model.Interfaces
{
    /// <summary>
    /// State of the endpoint as lock, unlock or unaccesible
    /// </summary>
    public enum EndPoint
    {
        /// <summary>
        /// Invalid marks an endpoint that cannot be reached.
        /// </summary>
        Lock,
        Unlock,
        Invalid,
        New_Error = Invalid,
        Old_Secure = Lock,
        Old_Unsecure = Unlock
    }
}
