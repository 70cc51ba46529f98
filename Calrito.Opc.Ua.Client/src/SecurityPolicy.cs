namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// The security policies a session can use; each name is the policy's display name
    /// (Opc.Ua.SecurityPolicies.GetDisplayName), so the display name parses into this enum.
    /// </summary>
    public enum SecurityPolicy
    {
        None,
        Basic128Rsa15,
        Basic256,
        Basic256Sha256,
        Aes128_Sha256_RsaOaep,
        Aes256_Sha256_RsaPss
    }
}
