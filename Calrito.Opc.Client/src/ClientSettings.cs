namespace Calrito.Opc.Client
{
    using System.Configuration;

    /// <summary>
    /// The client's own user settings, beside the application settings of the model: what the shell
    /// remembers between runs.
    /// </summary>
    public sealed class ClientSettings : ApplicationSettingsBase
    {
        private static readonly ClientSettings _default = (ClientSettings)Synchronized(new ClientSettings());

        public static ClientSettings Default
        {
            get { return _default; }
        }

        [UserScopedSetting]
        public string LastExportCertificateDirectory
        {
            get { return (string)this["LastExportCertificateDirectory"]; }
            set { this["LastExportCertificateDirectory"] = value; }
        }
    }
}
