namespace Calrito.Opc.Client.ApplicationSettingsManagement.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    ///   Its strings are in ResSettings.resx beside it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ResSettings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ResSettings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Calrito.Opc.Client.ApplicationSettingsManagement.Resources.ResSettings", typeof(ResSettings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application Settings.
        /// </summary>
        internal static string AppSettingsTitleTxt {
            get {
                return ResourceManager.GetString("AppSettingsTitleTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some of the changed settings take effect only after the application is restarted..
        /// </summary>
        internal static string ApplyOnAppRestartMsg {
            get {
                return ResourceManager.GetString("ApplyOnAppRestartMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificates.
        /// </summary>
        internal static string CertificatesTitleTxt {
            get {
                return ResourceManager.GetString("CertificatesTitleTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The settings have been changed. Do you want to discard the changes?.
        /// </summary>
        internal static string ConfirmCancelMsg {
            get {
                return ResourceManager.GetString("ConfirmCancelMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to reset all settings to their default values?.
        /// </summary>
        internal static string ConfirmResetMsg {
            get {
                return ResourceManager.GetString("ConfirmResetMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to delete all trusted and rejected certificates?.
        /// </summary>
        internal static string ConfirmRestoreCertifMsg {
            get {
                return ResourceManager.GetString("ConfirmRestoreCertifMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The folder of the log file cannot be created..
        /// </summary>
        internal static string FileCannotBeCreatedMsg {
            get {
                return ResourceManager.GetString("FileCannotBeCreatedMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OPC UA Certificate (*.der)|*.der|All files (*.*)|*.*.
        /// </summary>
        internal static string OpenCertificateDlgFilter {
            get {
                return ResourceManager.GetString("OpenCertificateDlgFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Certificate File.
        /// </summary>
        internal static string OpenCertificateDlgTlt {
            get {
                return ResourceManager.GetString("OpenCertificateDlgTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export Certificate.
        /// </summary>
        internal static string OpenExportCertificateDlgTlt {
            get {
                return ResourceManager.GetString("OpenExportCertificateDlgTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate with private key (*.pfx, *.p12)|*.pfx;*.p12|All files (*.*)|*.*.
        /// </summary>
        internal static string OpenPrivateCertificateDlgFilter {
            get {
                return ResourceManager.GetString("OpenPrivateCertificateDlgFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The certificate is in the rejected list. Do you want to move it to the trusted list?.
        /// </summary>
        internal static string WarningCertifcateIsRejectedTxt {
            get {
                return ResourceManager.GetString("WarningCertifcateIsRejectedTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The certificate is already in the trusted list..
        /// </summary>
        internal static string WarningCerticateExistsTxt {
            get {
                return ResourceManager.GetString("WarningCerticateExistsTxt", resourceCulture);
            }
        }
    }
}
