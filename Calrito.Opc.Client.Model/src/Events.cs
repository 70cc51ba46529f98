namespace Calrito.Opc.Client.Model
{
    /// <summary>
    ///   Event functions.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Events
    {
        #region delegates

        //Generic delegate for any type as sender
        public delegate void SenderTypedEventHandler<ST, EAT>(ST sender, EAT eventArgs);
        #endregion
    }
}
