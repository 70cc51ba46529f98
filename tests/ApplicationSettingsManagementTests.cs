/*
 * Drives the settings dialog's and the certificates dialog's view models as a user would, with a
 * fake dialog service that answers questions, picks files and records every message. Both view
 * models work against shared static state on ApplicationManagement: the live settings, their file
 * and the application's security configuration. KeepingLiveSettings and WithStores snapshot that
 * state before a test body runs and put it back in a finally block, so a failed assertion cannot
 * leak edits into later tests. The certificates tests write fixed certificates into a fresh folder
 * and check the stores directly, not only the view model's lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml.Serialization;
using Calrito.Opc.Client.ApplicationSettingsManagement;
using Calrito.Opc.Client.Interfaces.Services.DialogService;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.UIModel.MVVM;
using Opc.Ua;
using Xunit;
using DialogResult = Calrito.Opc.Client.Interfaces.Services.DialogService.DialogResult;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>The settings and certificates dialogs' view models, with a dialog service that answers as a user would.</summary>
    public class ApplicationSettingsManagementTests
    {
        /// <summary>Answers confirmations with Answer, picks FileName in file dialogs and records each message shown.</summary>
        internal class UserDialogs : IDialogService
        {
            /// <summary>
            /// Returned by both confirmation methods; a test switches it between Yes and No to take
            /// each branch of a question.
            /// </summary>
            public DialogResult Answer = DialogResult.Yes;
            /// <summary>
            /// Null stands for a cancelled file dialog: both file dialog methods then return false,
            /// but still copy the null into the descriptor.
            /// </summary>
            public string FileName;
            /// <summary>
            /// Holds the text of every message box, questions included, so the counts in the tests
            /// add up confirmations and warnings alike.
            /// </summary>
            public readonly List<string> Messages = new List<string>();

            private DialogResult Show(string message, DialogResult result) { Messages.Add(message); return result; }
            public DialogResult ShowMessageBoxInfo(string message, string caption) { return Show(message, DialogResult.OK); }
            public DialogResult ShowMessageBoxInfo(string message) { return Show(message, DialogResult.OK); }
            public DialogResult ShowMessageBoxWarning(string message, string caption) { return Show(message, DialogResult.OK); }
            public DialogResult ShowMessageBoxWarning(string message) { return Show(message, DialogResult.OK); }
            public DialogResult ShowMessageBoxError(string message, string caption) { return Show(message, DialogResult.OK); }
            public DialogResult ShowMessageBoxError(string message) { return Show(message, DialogResult.OK); }
            public DialogResult ShowMessageBoxConfirmYesNo(string message, string caption) { return Show(message, Answer); }
            public DialogResult ShowMessageBoxConfirmYesNo(string message) { return Show(message, Answer); }
            public DialogResult ShowMessageBoxConfirmYesNoCancel(string message, string caption) { return Show(message, Answer); }
            /// <summary>
            /// The view model reads the chosen path back from the descriptor, so the file is set
            /// before returning.
            /// </summary>
            public bool ShowOpenFileDialog(FileDialogDescriptor descriptor) { descriptor.FileName = FileName; return FileName != null; }
            public bool ShowSaveFileDialog(FileDialogDescriptor descriptor) { descriptor.FileName = FileName; return FileName != null; }
            /// <summary>
            /// No view is ever shown; returning false reports that it was not shown.
            /// </summary>
            public bool ShowView(IView view, bool isModal) { return false; }
            public void ShowHelp(string url, HelpNavigator helpNavigator) { }
            public void ShowHelp(string url, HelpNavigator helpNavigator, string topicIdKey) { }
        }

        /// <summary>
        /// xUnit makes a new class instance for each test, so Answer, FileName and Messages start
        /// fresh in every test.
        /// </summary>
        private readonly UserDialogs m_dialogs = new UserDialogs();

        /// <summary>
        /// The dialog service is set by the object initializer, after the constructor has run, so
        /// the constructor cannot use it.
        /// </summary>
        private ApplicationSettingsManagementViewModel NewSettingsDialog()
        {
            // As the view makes it; the module's registrations name the views too, and WPF windows do not load here.
            return new ApplicationSettingsManagementViewModel { DialogService = m_dialogs };
        }

        /// <summary>
        /// Compares settings objects by their serialized text, which covers whatever XmlSerializer
        /// writes: the public read/write properties and fields.
        /// </summary>
        private static string Xml(ApplicationSettings settings)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(ApplicationSettings)).Serialize(writer, settings);
            return writer.ToString();
        }

        /// <summary>Runs the test, then puts the live settings and their file back as they were.</summary>
        private static void KeepingLiveSettings(Action test)
        {
            // The clone keeps the values as they were before the test, for ApplySettings to
            // restore afterwards.
            var live = (ApplicationSettings)ApplicationManagement.ApplicationSettings.Clone();
            // Null records that no settings file existed, so the restore deletes any file the test
            // wrote instead of rewriting one.
            byte[] file = File.Exists(ApplicationManagement.FilePathSettings) ? File.ReadAllBytes(ApplicationManagement.FilePathSettings) : null;
            try
            {
                test();
            }
            finally
            {
                // The finally block also runs when an assertion throws, so later tests still see
                // the original live settings and file.
                ApplicationManagement.ApplySettings(live);
                // File.Delete does not throw when the file is missing, so this also holds when the
                // test wrote no file.
                if (file == null) File.Delete(ApplicationManagement.FilePathSettings); else File.WriteAllBytes(ApplicationManagement.FilePathSettings, file);
            }
        }

        [Fact]
        public void OkAppliesTheEditedSettingsToTheLiveOnesAndSavesThem()
        {
            KeepingLiveSettings(() =>
            {
                var viewModel = NewSettingsDialog();
                // Adding 7 always gives a value unlike the live one: a live 100 becomes 107.
                int entries = ApplicationManagement.ApplicationSettings.MaxDisplayedLogEntries + 7;
                // Whether the Service bit is set now; the test sets the opposite, so the change
                // shows whichever way the flag started.
                bool traced = (ApplicationManagement.ApplicationSettings.LogFileTraceMask & TraceMasks.Service) != 0;
                var changed = new List<string>();
                PropertyChangedEventHandler handler = (sender, e) => changed.Add(e.PropertyName);
                // Listens on the live settings, not on the dialog's copy, to see the notifications
                // raised when OK copies the edits across.
                ApplicationManagement.ApplicationSettings.PropertyChanged += handler;

                viewModel.ApplicationSettings.MaxDisplayedLogEntries = entries;
                viewModel.LogFileTraceMaskOptions.Single(o => o.DisplayName == "Service").IsChecked = !traced;
                // The dialog edits a copy of the settings: nothing reaches the live ones before
                // OK.
                Assert.NotEqual(entries, ApplicationManagement.ApplicationSettings.MaxDisplayedLogEntries);
                Assert.True(viewModel.ApplyChangesCommand.CanExecute(null));
                viewModel.OkCommand.Execute(null);
                // The handler is removed before the checks because the live settings object
                // outlives this test.
                ApplicationManagement.ApplicationSettings.PropertyChanged -= handler;

                // True marks the dialog as closed with OK.
                Assert.True(viewModel.ShowDialogResult);
                Assert.Equal(entries, ApplicationManagement.ApplicationSettings.MaxDisplayedLogEntries);
                Assert.Equal(!traced, (ApplicationManagement.ApplicationSettings.LogFileTraceMask & TraceMasks.Service) != 0);
                Assert.Contains("MaxDisplayedLogEntries", changed);
                Assert.Contains("LogFileTraceMask", changed);
                // The closing "<" keeps a longer number from matching: 107 must not pass on 1070.
                Assert.Contains("<MaxDisplayedLogEntries>" + entries + "<", File.ReadAllText(ApplicationManagement.FilePathSettings));
            });
        }

        /// <summary>
        /// The live settings are left untouched here: reset and its refusal only change the
        /// dialog's copy, so no KeepingLiveSettings wrapper is needed.
        /// </summary>
        [Fact]
        public void ResetGivesTheDefaultsOnlyWhenConfirmed()
        {
            var viewModel = NewSettingsDialog();
            viewModel.ApplicationSettings.MaxDisplayedMI = 3;
            viewModel.MessageLogTraceMaskOptions.Single(o => o.DisplayName == "Error").IsChecked = false;

            // Answering No must leave the edited copy as it is, 3 stays 3.
            m_dialogs.Answer = DialogResult.No;
            viewModel.ResetCommand.Execute(null);
            Assert.Equal(3, viewModel.ApplicationSettings.MaxDisplayedMI);

            m_dialogs.Answer = DialogResult.Yes;
            viewModel.ResetCommand.Execute(null);
            // After Yes, every serialized value equals that of a freshly made ApplicationSettings.
            Assert.Equal(Xml(new ApplicationSettings()), Xml(viewModel.ApplicationSettings));
            // The checkbox options are built again from the reset values, so the option unchecked
            // above is checked once more.
            Assert.True(viewModel.MessageLogTraceMaskOptions.Single(o => o.DisplayName == "Error").IsChecked);
            // The reset values count as unsaved changes to the dialog's copy.
            Assert.True(viewModel.HasChanges);
        }

        [Fact]
        public void ALogFileThatCannotBeMadeIsRefusedWithItsMessage()
        {
            KeepingLiveSettings(() =>
            {
                var viewModel = NewSettingsDialog();
                int okChanges = 0;
                // Counts how often OK's enablement is announced, to see that a validation change
                // reaches bound buttons.
                viewModel.OkCommand.CanExecuteChanged += (sender, e) => okChanges++;

                // An empty log file name fails validation, which raises CanExecuteChanged once and
                // disables OK and Apply.
                viewModel.ApplicationSettings.LogFileName = "";
                Assert.Equal(1, okChanges);
                // Error carries the validation message while the settings are invalid.
                Assert.NotEmpty(viewModel.ApplicationSettings.Error);
                Assert.False(viewModel.OkCommand.CanExecute(null));
                Assert.False(viewModel.ApplyChangesCommand.CanExecute(null));

                // A log file under a file, not a folder: OK shows why and keeps the dialog and the live settings.
                string blocker = Path.GetTempFileName();
                // Path.GetTempFileName creates an empty file, so a log folder of the same name
                // cannot be made; the name itself is not empty, so it passes validation and OK
                // runs.
                viewModel.ApplicationSettings.LogFileName = Path.Combine(blocker, "client.log");
                viewModel.OkCommand.Execute(null);
                // The blocking file is removed once OK has run, since only that run needs it.
                File.Delete(blocker);
                // Exactly one message, the reason the log file could not be made, and no question
                // before it.
                Assert.Single(m_dialogs.Messages);
                // Null means the dialog has not been closed, so the user can correct the name.
                Assert.Null(viewModel.ShowDialogResult);
                // The refused name never reaches the live settings.
                Assert.NotEqual(viewModel.ApplicationSettings.LogFileName, ApplicationManagement.ApplicationSettings.LogFileName);
            });
        }

        [Fact]
        public void CancelAsksBeforeDroppingChangesAndKeepsEditingOnNo()
        {
            var viewModel = NewSettingsDialog();
            // Flipping the flag gives the dialog an unsaved change, whatever its starting value,
            // so closing asks first.
            viewModel.ApplicationSettings.DisplayPicoSeconds = !viewModel.ApplicationSettings.DisplayPicoSeconds;
            int okChanges = 0;
            viewModel.OkCommand.CanExecuteChanged += (sender, e) => okChanges++;

            // Cancel asks the view to close; the view's closing asks the view model.
            m_dialogs.Answer = DialogResult.No;
            // Cancel itself asks no question; the confirmation comes from Close, which the view
            // calls while closing.
            viewModel.CancelCommand.Execute(null);
            // False keeps the view open because the user declined to drop the changes.
            Assert.False(viewModel.Close());
            // The dialog still reacts after the refused close: this edit again raises
            // CanExecuteChanged once.
            viewModel.ApplicationSettings.LogFileName = "";
            Assert.Equal(1, okChanges);

            m_dialogs.Answer = DialogResult.Yes;
            // Yes drops the changes and allows closing.
            Assert.True(viewModel.Close());
            // One confirmation for each Close call, two in all.
            Assert.Equal(2, m_dialogs.Messages.Count);
            // The dropped change never reached the live settings.
            Assert.NotEqual(viewModel.ApplicationSettings.DisplayPicoSeconds, ApplicationManagement.ApplicationSettings.DisplayPicoSeconds);
        }

        /// <summary>Two self-signed certificates made for these tests (base64): DER files, and Peer with its key, no password.</summary>
        private static readonly Dictionary<string, string> Certificates = new Dictionary<string, string>
        {
            { "Peer.der", "MIIBdzCCASGgAwIBAgIUAPZoXcvvTeq+MOW4/JXPpHU6QIYwDQYJKoZIhvcNAQELBQAwDzENMAsGA1UEAwwEUGVlcjAgFw0yNjEyMTQxMzI2MjJaGA8yMTI2MTEyMDEzMjYyMlowDzENMAsGA1UEAwwEUGVlcjBcMA0GCSqGSIb3DQEBAQUAA0sAMEgCQQDHdkANgvSVYGV9y8O4ybfE17X8OM7TgnMPR0dCLQQHhdfSalzAxRCobZ/CVPBJi/PedubACs+O3Jkp8/F7Y8hlAgMBAAGjUzBRMB0GA1UdDgQWBBRC4RXPoAbRXG082HFjaNOBYG5mSDAfBgNVHSMEGDAWgBRC4RXPoAbRXG082HFjaNOBYG5mSDAPBgNVHRMBAf8EBTADAQH/MA0GCSqGSIb3DQEBCwUAA0EAeuIBvoee1wm50KDuV5Kx4iqgC4fzMzOmnSrWB8/353wtiJ0hroyExy4fw6JXdQkPqNhePJzQ87TWtkxRY6jAFQ==" },
            { "Peer.pfx", "MIIEUQIBAzCCBBcGCSqGSIb3DQEHAaCCBAgEggQEMIIEADCCAh8GCSqGSIb3DQEHBqCCAhAwggIMAgEAMIICBQYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMwDgQIufAEql3OEYoCAggAgIIB2HJz1WI0g/Gr7X/I9xXJeBHOHDyzJtjzFfT7lTQpydNLe60xbsIgcCW/JWf906GcZ/eydYniKjOwjZxnAjYfXhwRT4yL6ZCIxS7t4DzJayN0EJ6TVGk6rPNkG4ha3+XBbovINlFP7pyaJ7In7g5wulAL54I0CGCptoqkjDDglSatTnmXtDNTgg9FnummMPeITR65QDcRhqYFSo6bSMfsSBvvVnpEFTaxwOD66IthEpbXhBmlFCwiw4U1cs55uKeoc0/sd4VGciapq1zb9oWvT0FO3T1bOtCkKIKLouVAyOPMpftIVgdMErfhQilygfVKq8Hv/cle4Et5bfg1mecgxhzKescYb0byCOFfcqhcZNCp6Mdogb88dEcqwM+L0+qiVsWC7nNxrOHn3c0Q/zfw29LHHgCnKWZj4FT5BpbaH9ZdcVnpOOPs6TGnrA9fu4+/GiTKhbL3V2WRET2CjmIAtGieuKpqgQkBwwdaCaOZR4GVHIskT+cX/rL48fl1/b9L73YTblYaA+fjOLY9HFSWoyExvajLloh9DFXTfbcQxFplnFcg9/kSkyRgAWz3bedipcz/XCIs5+27rAaBR7ermyZIWIcxjaqfXYFIu/sIOw9TWzf0zkZjya0wggHZBgkqhkiG9w0BBwGgggHKBIIBxjCCAcIwggG+BgsqhkiG9w0BDAoBAqCCAYYwggGCMBwGCiqGSIb3DQEMAQMwDgQIB+BXhCFm5HECAggABIIBYIdOsH0WAlydKnmVmUQURI8BR6kIFb+9KvNiNEsMg2JUrmX/l1dfZ2gs3nGIh2rspEU1XqWywgSQGPf/tjZEB9+95XFL/j/kxFPWxRcOJhkUqOLuEsVE361OVbPt1dIYgjmEKVY1/T+VXZwOcvyeqZDV063vj1wkezeu5dhjp+qErar93a4gly3A+FFs9/d1beay9rSzjM/LwHMoUbvdDNri1jjcMeC8tN/Jc/SDIzoxsDtyHgvrKY39tkLeL+AuN9uJAPmtoLcC3RCrO0bVJykqxshNUuWxeUIxLYxTr/YqZJFszHBK2tmzNVIr33zLjNMXHq5DWNGPvgTIqBmiodqLWbeqmXVIsLVDgvLRP03mVt269qPAheaNDPSfuQ6rjehhXaIaC+ticJySuE5Epd6V55QMSaX5nlOZxF+YEOIDIWgXdcMEaoMBLcPgot/mGy+xALiqV72tYg5+gP8njIkxJTAjBgkqhkiG9w0BCRUxFgQUilGuO/4alrnqlXktyVq6w1WsegMwMTAhMAkGBSsOAwIaBQAEFCG0yTr1YyDEQLdGEqLaBrdOTv7HBAgynAUTgBy0hgICCAA=" },
            { "Other.der", "MIIBeTCCASOgAwIBAgIUd+c2lassgXzcVPSeg1br7sOLFugwDQYJKoZIhvcNAQELBQAwEDEOMAwGA1UEAwwFT3RoZXIwIBcNMjYxMjE0MTMyNjIyWhgPMjEyNjExMjAxMzI2MjJaMBAxDjAMBgNVBAMMBU90aGVyMFwwDQYJKoZIhvcNAQEBBQADSwAwSAJBAL8LsOYQuK7/IhRzWQEK5I1XfjlET8VWMh+VTc/cvGzaervpv0gHLSdJ/ZEgbu1QBdyk4X9kcgPUcI9tHRZ17rECAwEAAaNTMFEwHQYDVR0OBBYEFPLzeoLvq++TA3Fc+Sxo2p1bCf/UMB8GA1UdIwQYMBaAFPLzeoLvq++TA3Fc+Sxo2p1bCf/UMA8GA1UdEwEB/wQFMAMBAf8wDQYJKoZIhvcNAQELBQADQQCY9Ln0napH0WbDDu78JNz4xbqd3To5nZYxxR+5WwBLP8XR7asKxPnFX7peuysNaEtyjtuJIzlnuGC16Hlxj81v" }
        };

        /// <summary>
        /// The name must be a key of Certificates; the decoded bytes are written under that name in
        /// the folder and the path is returned. Calling it again overwrites the same file.
        /// </summary>
        private static string CertificateFile(string folder, string name)
        {
            string file = Path.Combine(folder, name);
            File.WriteAllBytes(file, Convert.FromBase64String(Certificates[name]));
            return file;
        }

        /// <summary>Runs the test with the application's own, trusted and rejected stores in a new folder.</summary>
        private static void WithStores(Action<string, SecurityConfiguration> test)
        {
            // The security configuration is shared by the whole application, so its store paths
            // and certificate are saved before they are changed and put back in the finally block.
            var security = ApplicationManagement.Application.Configuration.SecurityConfiguration;
            string own = security.ApplicationCertificate.StorePath, trusted = security.TrustedPeerCertificates.StorePath, rejected = security.RejectedCertificateStore.StorePath;
            // Kept because importing an own certificate replaces the application certificate.
            X509Certificate2 certificate = security.ApplicationCertificate.Certificate;
            // The "N" format gives 32 hex digits without hyphens, so each test run gets a folder
            // of its own.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            security.ApplicationCertificate.StorePath = Path.Combine(folder, "own");
            security.TrustedPeerCertificates.StorePath = Path.Combine(folder, "trusted");
            security.RejectedCertificateStore.StorePath = Path.Combine(folder, "rejected");
            try
            {
                test(folder, security);
            }
            finally
            {
                security.ApplicationCertificate.StorePath = own;
                security.ApplicationCertificate.Certificate = certificate;
                security.TrustedPeerCertificates.StorePath = trusted;
                security.RejectedCertificateStore.StorePath = rejected;
                // Deleting recursively also removes the certificate files the stores wrote under
                // the folder.
                Directory.Delete(folder, true);
            }
        }

        private static bool Holds(CertificateStoreIdentifier store, string thumbprint)
        {
            // Blocks on the store's task; true only when exactly one certificate with that
            // thumbprint is found.
            return store.OpenStore().FindByThumbprint(thumbprint).Result.Count == 1;
        }

        private CertificatesManagementViewModel NewCertificatesDialog()
        {
            return new CertificatesManagementViewModel { DialogService = m_dialogs };
        }

        [Fact]
        public void ATrustedCertificateIsImportedMovedToRejectedAndDeletedInItsStores()
        {
            WithStores((folder, security) =>
            {
                var viewModel = NewCertificatesDialog();
                // The fake dialog hands this path to the import command as if the user had picked
                // it.
                m_dialogs.FileName = CertificateFile(folder, "Peer.der");
                // The thumbprint is read from the file itself, so the checks do not depend on how
                // the view model lists it.
                string thumbprint = new X509Certificate2(m_dialogs.FileName).Thumbprint;

                viewModel.ImportTrustedCertificateCommand.Execute(null);
                Assert.True(Holds(security.TrustedPeerCertificates, thumbprint));
                // The imported certificate becomes the selected one.
                Assert.Equal(thumbprint, viewModel.SelectedCertificate.Thumbprint);

                // The move and delete commands take a list index as their parameter, not a
                // certificate.
                int index = viewModel.TrustedList.IndexOf(viewModel.SelectedCertificate);
                Assert.True(viewModel.MoveToRejected.CanExecute(index));
                viewModel.MoveToRejected.Execute(index);
                Assert.False(Holds(security.TrustedPeerCertificates, thumbprint));
                Assert.True(Holds(security.RejectedCertificateStore, thumbprint));
                // The moved entry leaves the trusted list; this store held only that one
                // certificate.
                Assert.Empty(viewModel.TrustedList);

                viewModel.SelectedCertificate = viewModel.RejectedList.Single();
                // Index 0 is the single entry in the rejected list.
                Assert.True(viewModel.DeleteRejectedListCommand.CanExecute(0));
                viewModel.DeleteRejectedListCommand.Execute(0);
                Assert.False(Holds(security.RejectedCertificateStore, thumbprint));
                Assert.Empty(viewModel.RejectedList);
            });
        }

        [Fact]
        public void ImportingAKnownCertificateWarnsOrMovesItAndRestoreEmptiesTheStores()
        {
            WithStores((folder, security) =>
            {
                string file = CertificateFile(folder, "Peer.der");
                var certificate = new X509Certificate2(file);
                // The certificate is put into the rejected store directly, before the dialog
                // exists, so the import meets it as already rejected.
                security.RejectedCertificateStore.OpenStore().Add(certificate).Wait();
                var viewModel = NewCertificatesDialog();
                m_dialogs.FileName = file;

                // Already rejected: the user is asked, and Yes moves it to the trusted store.
                viewModel.ImportTrustedCertificateCommand.Execute(null);
                Assert.True(Holds(security.TrustedPeerCertificates, certificate.Thumbprint));
                Assert.False(Holds(security.RejectedCertificateStore, certificate.Thumbprint));
                Assert.Empty(viewModel.RejectedList);

                // Already trusted: a warning, and no second entry.
                viewModel.ImportTrustedCertificateCommand.Execute(null);
                // Two messages: the question from the first import and the warning from the
                // second.
                Assert.Equal(2, m_dialogs.Messages.Count);
                // The second import adds no duplicate to the trusted list.
                Assert.Single(viewModel.TrustedList);

                // A second rejected certificate that the dialog did not import, to show that
                // restore clears the whole store.
                security.RejectedCertificateStore.OpenStore().Add(new X509Certificate2(CertificateFile(folder, "Other.der"))).Wait();
                // Both stores are checked by enumerating them directly, so entries the view model
                // may not list are covered too.
                viewModel.RestoreCommand.Execute(null);
                Assert.Empty(security.TrustedPeerCertificates.OpenStore().Enumerate().Result);
                Assert.Empty(security.RejectedCertificateStore.OpenStore().Enumerate().Result);
                Assert.Empty(viewModel.TrustedList);
            });
        }

        [Fact]
        public void AnImportedOwnCertificateIsStoredBecomesTheApplicationsAndIsExported()
        {
            // Both wrappers are needed: the import writes the certificate's subject into the
            // settings file and puts the certificate into a store.
            KeepingLiveSettings(() => WithStores((folder, security) =>
            {
                var viewModel = NewCertificatesDialog();
                // The shell view model holds the folder remembered for exports; it is saved first
                // and put back at the end.
                viewModel.ShellViewModel = new Bootstrapper().ShellViewModel;
                string lastExport = viewModel.ShellViewModel.LastExportCertificateDirectory;
                // This file carries the private key and needs no password, so it can become the
                // application's own certificate.
                m_dialogs.FileName = CertificateFile(folder, "Peer.pfx");

                viewModel.ImportOwnCertificateCommand.Execute(null);
                X509Certificate2 own = security.ApplicationCertificate.Certificate;
                Assert.Equal("CN=Peer", own.Subject);
                Assert.True(own.HasPrivateKey);
                Assert.True(Holds(security.ApplicationCertificate, own.Thumbprint));
                // The dialog's list shows the very certificate object that the security
                // configuration now holds.
                Assert.Same(own, viewModel.OwnCertificate.Single().Certificate);
                // The new subject is written to the settings file, which KeepingLiveSettings
                // restores afterwards.
                Assert.Contains("<ApplicationCertificateSubject>CN=Peer<", File.ReadAllText(ApplicationManagement.FilePathSettings));

                // Export writes the certificate without its key and remembers the folder in the shell's settings.
                m_dialogs.FileName = Path.Combine(folder, "exported.der");
                viewModel.ExportOwnCertificateCommand.Execute(null);
                // Export writes only the certificate's DER bytes, without the key, so they match
                // the key-less file of the same certificate.
                Assert.Equal(new X509Certificate2(CertificateFile(folder, "Peer.der")).RawData, File.ReadAllBytes(m_dialogs.FileName));
                // The remembered folder is the one holding the exported file.
                Assert.Equal(folder, viewModel.ShellViewModel.LastExportCertificateDirectory);
                // Puts back the remembered folder and saves it, so the test's folder, deleted by
                // WithStores, is not left saved as the last export folder.
                viewModel.ShellViewModel.LastExportCertificateDirectory = lastExport;
                viewModel.ShellViewModel.SaveClientSettings();
            }));
        }
    }
}
