/*
 * Holds the client's application-wide state as statics: the live settings, the file paths under a
 * per-user data folder, the UA application and a log writer. The static constructor loads the
 * settings from their XML file before any member is used, falling back to defaults when the file
 * is missing or unreadable. Application is built on first read from those settings, so it takes
 * the certificate subject that is set at that moment. Log sends every message to the stack's
 * tracing and, when the settings ask for it, also appends it to a log file.
 */
namespace Calrito.Opc.Client.Model
{
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using global::Opc.Ua;
    using Calrito.Opc.Ua.Client;

    /// <summary>
    /// The client's application-wide services: the UA application, the settings, their files and the log.
    /// </summary>
    public static class ApplicationManagement
    {
        /// <summary>
        /// Only one append to the log file runs at a time within the process, so lines from several
        /// threads do not interleave.
        /// </summary>
        private static readonly object _logFileLock = new object();
        private static ClientApplication _application;

        static ApplicationManagement()
        {
            CountSession = 1;
            MonitoredItemAliasNameSeparator = ".";
            // Loading here means ApplicationSettings is already set when Application or Log first
            // read it.
            ApplicationSettings = LoadSettings();
        }

        /// <summary>
        /// The folder of the client's own files: settings, discovery lists, log.
        /// </summary>
        public static string DataDirectory
        {
            // The path is built again on each read from the current user's local application data
            // folder plus "Calrito\OpcUaClient"; every file path below is joined to it.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Calrito", "OpcUaClient"); }
        }

        public static string FilePathSettings
        {
            get { return Path.Combine(DataDirectory, "ApplicationSettings.xml"); }
        }

        public static string FilePathRecentlyUsed
        {
            get { return Path.Combine(DataDirectory, "RecentlyUsed.xml"); }
        }

        public static string FilePathCustomDiscovery
        {
            get { return Path.Combine(DataDirectory, "CustomDiscovery.xml"); }
        }

        public static string FilePathCustomServerDiscovery
        {
            get { return Path.Combine(DataDirectory, "CustomServerDiscovery.xml"); }
        }

        public static string FilePathCustomReverseServerDiscovery
        {
            get { return Path.Combine(DataDirectory, "CustomReverseServerDiscovery.xml"); }
        }

        /// <summary>
        /// The UA application: it makes the sessions and holds the certificates (in DataDirectory's pki folder).
        /// </summary>
        public static ClientApplication Application
        {
            get
            {
                // Built once; a later change to ApplicationCertificateSubject has no effect on the
                // application already made.
                if (_application == null)
                {
                    string pki = Path.Combine(DataDirectory, "pki");
                    _application = new ClientApplication(new ApplicationConfiguration
                    {
                        ApplicationName = "Calrito OPC UA Client",
                        ApplicationUri = "urn:localhost:Calrito:OpcUaClient",
                        ApplicationType = ApplicationType.Client,
                        SecurityConfiguration = new SecurityConfiguration
                        {
                            ApplicationCertificate = new CertificateIdentifier { StorePath = Path.Combine(pki, "own"), SubjectName = ApplicationSettings.ApplicationCertificateSubject },
                            TrustedPeerCertificates = new CertificateTrustList { StorePath = Path.Combine(pki, "trusted") },
                            RejectedCertificateStore = new CertificateStoreIdentifier { StorePath = Path.Combine(pki, "rejected") }
                        }
                    });
                    // Validate runs asynchronously; Wait blocks the caller until it ends, and a
                    // failure comes out as an AggregateException.
                    _application.Configuration.Validate(ApplicationType.Client).Wait();
                }

                return _application;
            }
        }

        /// <summary>
        /// The number the next new session is named after.
        /// </summary>
        public static int CountSession { get; set; }

        /// <summary>
        /// Joins the browse names of a node's path into a monitored item's alias.
        /// </summary>
        public static string MonitoredItemAliasNameSeparator { get; set; }

        /// <summary>
        /// The live settings.
        /// </summary>
        public static ApplicationSettings ApplicationSettings { get; private set; }

        /// <summary>
        /// Takes the edited settings into the live ones, so that their listeners follow.
        /// </summary>
        public static void ApplySettings(ApplicationSettings settings)
        {
            ApplicationSettings.CopyFrom(settings);
            // After the copy the live settings count as unchanged, so no edit or restart notice
            // carries over from the dialog.
            ApplicationSettings.HasChanges = false;
            ApplicationSettings.HasNeedRestartChanges = false;
        }

        public static void SaveSettings()
        {
            // Creates the folder on the first save and does nothing when it exists; File.Create
            // then overwrites any earlier file.
            Directory.CreateDirectory(DataDirectory);
            using (var stream = File.Create(FilePathSettings))
            {
                new XmlSerializer(typeof(ApplicationSettings)).Serialize(stream, ApplicationSettings);
            }
        }

        private static ApplicationSettings LoadSettings()
        {
            try
            {
                if (File.Exists(FilePathSettings))
                {
                    using (var stream = File.OpenRead(FilePathSettings))
                    {
                        var settings = (ApplicationSettings)new XmlSerializer(typeof(ApplicationSettings)).Deserialize(stream);
                        // Whatever the serializer's property setters set, settings just read from
                        // disk count as unchanged.
                        settings.HasChanges = false;
                        settings.HasNeedRestartChanges = false;
                        return settings;
                    }
                }
            }
            catch (Exception e)
            {
                // A missing folder, a locked file or malformed XML all end here; the error is
                // traced, the file is left as it is, and defaults are used.
                Utils.Trace(e, "The application settings could not be read: {0}", e.Message);
            }

            return new ApplicationSettings();
        }

        /// <summary>
        /// Traces the message to the message log (through the stack's tracing), and writes it to the
        /// log file when its mask is one of the log file's.
        /// </summary>
        public static void Log(TraceMasks traceMask, string source, string message, Exception exception = null)
        {
            // The exception object goes to the trace only for errors; for any other mask only the
            // message text is traced.
            if (exception != null && traceMask == TraceMasks.Error)
            {
                Utils.Trace(exception, "{0}", message);
            }
            else
            {
                Utils.Trace((int)traceMask, "{0}", message);
            }

            var settings = ApplicationSettings;
            // The mask test is bitwise: with LogFileTraceMask set to Error|Information, an
            // Information message is written, while a mask sharing no bit with it gives 0 and is
            // skipped.
            if (settings == null || (settings.LogFileTraceMask & traceMask) == 0 || string.IsNullOrWhiteSpace(settings.LogFileName))
            {
                return;
            }

            try
            {
                lock (_logFileLock)
                {
                    // GetFullPath resolves a relative LogFileName against the current directory
                    // before its folder is created.
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(settings.LogFileName)));
                    // Each line holds the round-trip ("O") timestamp, the mask name in brackets,
                    // "source: " when a source is given, the message, the exception's text when
                    // there is one, and a newline.
                    File.AppendAllText(
                        settings.LogFileName,
                        string.Format("{0:O} [{1}] {2}{3}{4}{5}", DateTime.Now, traceMask, source == null ? null : source + ": ", message, exception == null ? null : " " + exception, Environment.NewLine));
                }
            }
            catch (Exception e)
            {
                // A failed write is traced and swallowed, so a log call never throws because of
                // the file.
                Utils.Trace((int)TraceMasks.Error, "The log file could not be written: {0}", e.Message);
            }
        }
    }
}
