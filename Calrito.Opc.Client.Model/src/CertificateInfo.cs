namespace Calrito.Opc.Client.Model
{
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// A certificate as the certificates dialog lists it, with the store it was found in.
    /// </summary>
    public class CertificateInfo
    {
        public CertificateInfo(X509Certificate2 certificate, string storePath)
        {
            Certificate = certificate;
            StorePath = storePath;
        }

        public X509Certificate2 Certificate { get; private set; }

        public string StorePath { get; private set; }

        public string Thumbprint
        {
            get { return Certificate.Thumbprint; }
        }

        /// <summary>
        /// The name of the certificate's file: its common name and thumbprint, e.g. "Client [1A2B...].der".
        /// </summary>
        public string GetFileName()
        {
            return string.Format("{0} [{1}].der", Certificate.GetNameInfo(X509NameType.SimpleName, false), Thumbprint);
        }
    }
}
