/*
 * Keeps the client settings in one cloneable object in which every property setter goes through
 * Set. Set skips a value equal to the current one. Otherwise it stores the value, sets HasChanges,
 * adds to HasNeedRestartChanges when the setting is flagged as needing a restart, and raises the
 * property change. ResetSettings and CopyFrom both assign through the setters, so they track
 * changes in the same way, and Clone then overwrites its copy's flags with the source's. The
 * IDataErrorInfo validation checks only the log file name, and both change flags are left out of
 * XML serialization.
 */
namespace Calrito.Opc.Client.Model
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Xml.Serialization;
    using Calrito.Opc.Client.Model.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;

    /// <summary>
    /// The client's settings: what is logged where, and how the views display. The live instance is
    /// ApplicationManagement.ApplicationSettings; the settings dialog edits a Clone and hands it to
    /// ApplicationManagement.ApplySettings.
    /// </summary>
    public class ApplicationSettings : NotifyPropertyChangedObject, ICloneable, IDataErrorInfo
    {
        private bool _areNodesOrdered;
        private int _maxDisplayedMI;
        private bool _displayPicoSeconds;
        private TraceMasks _messageLogTraceMask;
        private TraceMasks _logFileTraceMask;
        private int _maxDisplayedLogEntries;
        private string _logFileName;
        private string _applicationCertificateSubject;

        public ApplicationSettings()
        {
            // ResetSettings assigns through the setters, and those set HasChanges, so the flag is
            // cleared here and a new object counts as unchanged.
            ResetSettings();
            HasChanges = false;
        }

        /// <summary>
        /// Browsed nodes are shown sorted by name.
        /// </summary>
        public bool AreNodesOrdered
        {
            get { return _areNodesOrdered; }
            set { Set(ref _areNodesOrdered, value, "AreNodesOrdered", false); }
        }

        /// <summary>
        /// The most monitored items a subscription shows at once.
        /// </summary>
        public int MaxDisplayedMI
        {
            get { return _maxDisplayedMI; }
            set { Set(ref _maxDisplayedMI, value, "MaxDisplayedMI", false); }
        }

        public bool DisplayPicoSeconds
        {
            get { return _displayPicoSeconds; }
            set { Set(ref _displayPicoSeconds, value, "DisplayPicoSeconds", false); }
        }

        public TraceMasks MessageLogTraceMask
        {
            get { return _messageLogTraceMask; }
            set { Set(ref _messageLogTraceMask, value, "MessageLogTraceMask", false); }
        }

        public TraceMasks LogFileTraceMask
        {
            get { return _logFileTraceMask; }
            set { Set(ref _logFileTraceMask, value, "LogFileTraceMask", false); }
        }

        public int MaxDisplayedLogEntries
        {
            get { return _maxDisplayedLogEntries; }
            set { Set(ref _maxDisplayedLogEntries, value, "MaxDisplayedLogEntries", false); }
        }

        public string LogFileName
        {
            get { return _logFileName; }
            set { Set(ref _logFileName, value, "LogFileName", false); }
        }

        /// <summary>
        /// The subject of the application certificate; the application reads it when it starts.
        /// </summary>
        public string ApplicationCertificateSubject
        {
            get { return _applicationCertificateSubject; }
            // This setter passes true, so a change here also sets HasNeedRestartChanges. That flag
            // stays set until a caller clears it, because Set only ORs into it.
            set { Set(ref _applicationCertificateSubject, value, "ApplicationCertificateSubject", true); }
        }

        [XmlIgnore]
        public bool HasChanges { get; set; }

        /// <summary>
        /// A setting changed that takes effect only when the application starts again.
        /// </summary>
        [XmlIgnore]
        public bool HasNeedRestartChanges { get; set; }

        [XmlIgnore]
        public string Error
        {
            // Error returns the same text as the LogFileName check, so a blank log file name makes
            // the whole object invalid; every other column returns an empty string.
            get { return this["LogFileName"]; }
        }

        public string this[string columnName]
        {
            get
            {
                // IsNullOrWhiteSpace treats null, empty and blank names such as "   " alike.
                if (columnName == "LogFileName" && string.IsNullOrWhiteSpace(LogFileName))
                {
                    return ResModel.LogFilePathEmpty;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Restores the defaults.
        /// </summary>
        public void ResetSettings()
        {
            AreNodesOrdered = true;
            MaxDisplayedMI = 1000;
            DisplayPicoSeconds = false;
            MessageLogTraceMask = TraceMasks.Error | TraceMasks.Information | TraceMasks.Warning | TraceMasks.CalritoOpcUaClient;
            LogFileTraceMask = TraceMasks.Error | TraceMasks.Exception;
            MaxDisplayedLogEntries = 1000;
            // The path is built from ApplicationManagement.DataDirectory as it stands when the
            // defaults are applied, so a data directory D gives D\Logs\Client.log.
            LogFileName = Path.Combine(ApplicationManagement.DataDirectory, "Logs", "Client.log");
            ApplicationCertificateSubject = "CN=Calrito OPC UA Client";
        }

        public object Clone()
        {
            var clone = new ApplicationSettings();
            // CopyFrom on a fresh object raises a change and sets HasChanges for each value that
            // differs from the defaults. The next two lines then overwrite those flags with the
            // source's, so the copy reports the same state as the original.
            clone.CopyFrom(this);
            clone.HasChanges = HasChanges;
            clone.HasNeedRestartChanges = HasNeedRestartChanges;
            return clone;
        }

        /// <summary>
        /// Takes every setting of the source; each one that differs raises its change.
        /// </summary>
        internal void CopyFrom(ApplicationSettings source)
        {
            AreNodesOrdered = source.AreNodesOrdered;
            MaxDisplayedMI = source.MaxDisplayedMI;
            DisplayPicoSeconds = source.DisplayPicoSeconds;
            MessageLogTraceMask = source.MessageLogTraceMask;
            LogFileTraceMask = source.LogFileTraceMask;
            MaxDisplayedLogEntries = source.MaxDisplayedLogEntries;
            LogFileName = source.LogFileName;
            ApplicationCertificateSubject = source.ApplicationCertificateSubject;
        }

        private void Set<T>(ref T field, T value, string propertyName, bool needsRestart)
        {
            // The static Equals(object, object) compares null strings without a separate null
            // check and compares value types by value. An unchanged value raises nothing and
            // leaves both flags as they are.
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            HasChanges = true;
            // |= keeps an earlier change that needs a restart on record, even when later changes
            // need no restart.
            HasNeedRestartChanges |= needsRestart;
            OnPropertyChanged(propertyName);
        }
    }
}
