namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// The message encodings a session can use.
    /// </summary>
    public enum MessageEncoding
    {
        Binary,
        Xml
    }
}
