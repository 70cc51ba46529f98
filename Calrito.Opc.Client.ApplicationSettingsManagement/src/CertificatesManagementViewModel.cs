/*
 * Backs a certificate management screen for an OPC UA client application, keeping three observable
 * lists (own, trusted, rejected) in step with the certificate stores named in the application's
 * security configuration. The constructor fills the lists from the stores. Each command then
 * changes a store through the private add, remove and enumerate helpers and applies the same
 * change to the matching list. SelectedCertificate is the shared state: its setter re-evaluates
 * the delete and move commands, whose CanExecute checks which list holds the selection. List-based
 * commands take a boxed int index from the view, and after a removal they pick a neighbouring item
 * as the new selection.
 */
using Microsoft.Practices.Prism.Commands;
using Calrito.Opc.Client.ApplicationSettingsManagement.Resources;
using Calrito.Opc.Client.Interfaces.Services.DialogService;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using static Calrito.Opc.Client.Model.ApplicationManagement;
using Calrito.Opc.Client.Services;
using Calrito.Opc.Client.UIModel.AdvancedCollections;
using Calrito.Opc.Client.UIModel.MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Input;
using Opc.Ua;

namespace Calrito.Opc.Client.ApplicationSettingsManagement
{
    /// <summary>
    /// ViewModel for CertificatesView which is used to manage the trusted and rejected certificates.
    /// </summary>
    public class CertificatesManagementViewModel : BaseViewModel, ICertificatesManagementViewModel
    {
        #region Fields

        /// <summary>
        /// Backing field for DialogService, which creates a default DialogService on first use if
        /// none has been assigned.
        /// </summary>
        private IDialogService _dialogService;
        /// <summary>
        /// Backing field for SelectedCertificate. Assign through the property so the dependent
        /// commands are re-evaluated.
        /// </summary>
        private CertificateInfo _selectedCertif;
        /// <summary>
        /// Command fields start null and are built on first access by their property getters, so
        /// each property keeps returning one instance.
        /// </summary>
        private DelegateCommand<object> _restoreCommand;
        private DelegateCommand<object> _deleteTrustedListCommand;
        private DelegateCommand<object> _deleteRejectedListCommand;
        private DelegateCommand<object> _importOwnCertificateCommand;
        private DelegateCommand<object> _importTrustedCertificateCommand;
        private DelegateCommand<object> _moveToTrusted;
        private DelegateCommand<object> _moveToRejected;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificatesManagementViewModel" /> class.
        /// </summary>
        public CertificatesManagementViewModel()
        {
            // Title text comes from the resource file, so it follows the UI culture.
            this.Title = Resources.ResSettings.CertificatesTitleTxt;

            // Application comes from the static import of ApplicationManagement. The stores read
            // below are the ones already set in the loaded configuration.
            var securityConfiguration = Application.Configuration.SecurityConfiguration;
           
            // Fills the list containing only the own certificat with own certificate
            OwnCertificate = new SortableObservableCollection<CertificateInfo>();
            // The application certificate can be null, for example when none is loaded.
            // OwnCertificate then stays empty and no initial selection is made below.
            if (securityConfiguration.ApplicationCertificate.Certificate != null)
            {
                OwnCertificate.Add(new CertificateInfo(securityConfiguration.ApplicationCertificate.Certificate, securityConfiguration.ApplicationCertificate.StorePath));
            }

            // Fills the trusted certificates list with certificates from store
            TrustedList = new SortableObservableCollection<CertificateInfo>();
            // The helper returns null when the store identifier or the opened store is null, so
            // the null check is needed. Each entry records the trusted store path, which later
            // seeds the import dialogs' initial directory.
            X509Certificate2Collection trustedCertificates = this.EnumerateCertificatesFromStore(securityConfiguration.TrustedPeerCertificates);
            if (trustedCertificates != null)
            {
                foreach (X509Certificate2 cert in trustedCertificates)
                {
                    TrustedList.Add(new CertificateInfo(cert, securityConfiguration.TrustedPeerCertificates.StorePath));
                }
            }

            // Fills the rejected certificates list with certificates from store
            RejectedList = new SortableObservableCollection<CertificateInfo>();
            // Built the same way as the trusted list, but from the rejected certificate store and
            // with that store's path.
            X509Certificate2Collection rejectedCertificates = this.EnumerateCertificatesFromStore(securityConfiguration.RejectedCertificateStore);
            if (rejectedCertificates != null)
            {
                foreach (X509Certificate2 cert in rejectedCertificates)
                {
                    RejectedList.Add(new CertificateInfo(cert, securityConfiguration.RejectedCertificateStore.StorePath));
                }

            }

            // When an own certificate exists it becomes the starting selection. Setting it goes
            // through the setter, so command availability is evaluated once the lists exist.
            if (OwnCertificate.Count > 0)
            {
                this.SelectedCertificate = OwnCertificate[0];
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the restore command.
        /// </summary>
        /// <value>The restore command.</value>
        public DelegateCommand<object> RestoreCommand
        {
            // Created lazily with both an execute and a CanExecute delegate.
            get
            {
                if (_restoreCommand == null)
                {
                    _restoreCommand = new DelegateCommand<object>(this.ExecuteRestoreCommand,
                                                                                             this.CanExecuteRestoreCommand);
                }
                return _restoreCommand;
            }
        }

        /// <summary>
        /// Executes the RestoreCommand command.
        /// </summary>
        /// <param name="argument">The command condition.</param>
        private void ExecuteRestoreCommand(object argument)
        {
            // Any answer other than Yes cancels, and neither store nor list is touched.
            if (DialogResult.Yes != this.DialogService.ShowMessageBoxConfirmYesNo(ResSettings.ConfirmRestoreCertifMsg, ResSettings.CertificatesTitleTxt))
            {
                return;
            }

            var securityConfiguration = Application.Configuration.SecurityConfiguration;
            // The store is enumerated again instead of walking TrustedList, so certificates added
            // to the store after this view model was built are removed too.
            X509Certificate2Collection trustedCertificates = this.EnumerateCertificatesFromStore(securityConfiguration.TrustedPeerCertificates);
            if (trustedCertificates != null)
            {
                foreach (X509Certificate2 cert in trustedCertificates)
                {
                    // Each removal also refreshes the certificate validator, so the validator is
                    // updated once per certificate.
                    RemoveCertificateFromStore(securityConfiguration.TrustedPeerCertificates, cert.Thumbprint);
                }
            }
            // The list is cleared only after the store loop, which leaves it matching the now
            // empty store.
            this.TrustedList.Clear();


            // Same treatment for the rejected store: enumerate it again, delete each certificate
            // by thumbprint, then clear RejectedList.
            X509Certificate2Collection rejectedCertificates = this.EnumerateCertificatesFromStore(securityConfiguration.RejectedCertificateStore);
            if (rejectedCertificates != null)
            {
                foreach (X509Certificate2 cert in rejectedCertificates)
                {
                    RemoveCertificateFromStore(securityConfiguration.RejectedCertificateStore, cert.Thumbprint);
                }
            }
            this.RejectedList.Clear();

            // The old selection may have been one of the cleared entries, so selection returns to
            // the own certificate when there is one.
            if (OwnCertificate.Count > 0)
            {
                this.SelectedCertificate = OwnCertificate[0];
            }
        }

        /// <summary>
        /// Determines whether this instance [can RestoreCommand the command] the specified command's argument.
        /// </summary>
        /// <param name="argument">The command argument.</param>
        /// <returns><c>true</c> if this instance [can RestoreCommand the command] the specified command argument; otherwise, <c>false</c>.</returns>
        private bool CanExecuteRestoreCommand(object argument)
        {
            // Restore is always available. Its only guard is the confirmation dialog.
            return true;
        }

        /// <summary>
        /// Gets the delete trusted list command.
        /// </summary>
        /// <value>The delete trusted list command.</value>
        public DelegateCommand<object> DeleteTrustedListCommand
        {
            // Lazily created. Its CanExecute depends on SelectedCertificate, and the selection
            // setter raises CanExecuteChanged on this instance.
            get
            {
                if (_deleteTrustedListCommand == null)
                {
                    _deleteTrustedListCommand = new DelegateCommand<object>(this.ExecuteDeleteTrustedListCommand,
                                                                                             this.CanExecuteDeleteTrustedListCommand);
                }
                return _deleteTrustedListCommand;
            }
        }

        /// <summary>
        /// Executes the DeleteTrustedListCommand command.
        /// </summary>
        /// <param name="argument">The command condition.</param>
        private void ExecuteDeleteTrustedListCommand(object argument)
        {
            // The view passes the selected row index as a boxed int. Any other argument type gives
            // null, and the removal is skipped.
            int? trustedCertificateListChoice = argument as int?;

            if (trustedCertificateListChoice.HasValue)
            {
                var securityConfiguration = Calrito.Opc.Client.Model.ApplicationManagement.Application.Configuration.SecurityConfiguration;

                // The store entry is removed by the thumbprint of the list item at the index, then
                // the same index is removed from the list. The index must therefore be valid for
                // TrustedList.
                RemoveCertificateFromStore(securityConfiguration.TrustedPeerCertificates, this.TrustedList[trustedCertificateListChoice.Value].Thumbprint  );

                this.TrustedList.RemoveAt(trustedCertificateListChoice.Value);
            }

            // Picks the next selection after a removal. With three items and index 1 deleted,
            // Count is 2 > 1, so the item that moved into index 1 is selected. With index 2
            // deleted, Count is 2, not > 2, so the last item (index 1) is selected. With the only
            // item deleted, Count is 0 and the selection is left as it was.
            if (TrustedList.Count > trustedCertificateListChoice)
            {
                this.SelectedCertificate = TrustedList[trustedCertificateListChoice.Value];
            }
            else if (TrustedList.Count > 0)
            {
                this.SelectedCertificate = TrustedList[TrustedList.Count - 1];
            }
        }

        /// <summary>
        /// Determines whether this instance [can DeleteTrustedListCommand the command] the specified command's argument.
        /// </summary>
        /// <param name="argument">The command argument.</param>
        /// <returns><c>true</c> if this instance [can DeleteTrustedListCommand the command] the specified command argument; otherwise, <c>false</c>.</returns>
        private bool CanExecuteDeleteTrustedListCommand(object argument)
        {
            // Enabled only while the selection is an entry of the trusted list. Selecting the own
            // certificate or a rejected one disables it.
            if ((SelectedCertificate != null) && (TrustedList.Contains(SelectedCertificate)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the delete rejected list command.
        /// </summary>
        /// <value>The delete rejected list command.</value>
        public DelegateCommand<object> DeleteRejectedListCommand
        {
            // Lazily created, with availability tied to the selection in the same way as the
            // trusted delete command.
            get
            {
                if (_deleteRejectedListCommand == null)
                {
                    _deleteRejectedListCommand = new DelegateCommand<object>(this.ExecuteDeleteRejectedListCommand,
                                                                                             this.CanExecuteDeleteRejectedListCommand);
                }
                return _deleteRejectedListCommand;
            }
        }

        /// <summary>
        /// Executes the DeleteRejectedListCommand command.
        /// </summary>
        /// <param name="argument">The command condition.</param>
        private void ExecuteDeleteRejectedListCommand(object argument)
        {
            // Mirrors the trusted delete, working on the rejected store and RejectedList with the
            // same index handling.
            int? rejectedCertificateListChoice = argument as int?;

            if (rejectedCertificateListChoice.HasValue)
            {
                var securityConfiguration = Calrito.Opc.Client.Model.ApplicationManagement.Application.Configuration.SecurityConfiguration;

                RemoveCertificateFromStore(securityConfiguration.RejectedCertificateStore, this.RejectedList[rejectedCertificateListChoice.Value].Thumbprint );

                this.RejectedList.RemoveAt(rejectedCertificateListChoice.Value);
            }

            // Same next-selection rule as the trusted delete: stay at the index if an item remains
            // there, otherwise take the last item, otherwise leave the selection unchanged.
            if (RejectedList.Count > rejectedCertificateListChoice)
            {
                this.SelectedCertificate = RejectedList[rejectedCertificateListChoice.Value];
            }
            else if (RejectedList.Count > 0)
            {
                this.SelectedCertificate = RejectedList[RejectedList.Count - 1];
            }
        }

        /// <summary>
        /// Determines whether this instance [can DeleteRejectedListCommand the command] the specified command's argument.
        /// </summary>
        /// <param name="argument">The command argument.</param>
        /// <returns><c>true</c> if this instance [can DeleteRejectedListCommand the command] the specified command argument; otherwise, <c>false</c>.</returns>
        private bool CanExecuteDeleteRejectedListCommand(object argument)
        {
            // Enabled only while the selection is an entry of the rejected list.
            if ((SelectedCertificate != null) && (RejectedList.Contains(SelectedCertificate)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the import own certificate command.
        /// </summary>
        /// <value>The open command.</value>
        public DelegateCommand<object> ImportOwnCertificateCommand
        {
            get
            {
                if (_importOwnCertificateCommand == null)
                {
                    // Built without a CanExecute delegate, so import is always enabled.
                    _importOwnCertificateCommand = new DelegateCommand<object>(this.ExecuteImportOwnCertificateCommand);
                }
                return _importOwnCertificateCommand;
            }
        }


        /// <summary>
        /// Exposed as ICommand rather than DelegateCommand, which is enough for binding because its
        /// availability never changes.
        /// </summary>
        private ICommand _exportOwnCertificateCommand;
        /// <summary>
        /// Gets the export own certificate command.
        /// </summary>
        /// <value>The export command.</value>
        public ICommand ExportOwnCertificateCommand
        {
            get
            {
                if (_exportOwnCertificateCommand == null)
                {
                    // Like import, built without a CanExecute delegate.
                    _exportOwnCertificateCommand = new DelegateCommand<object>(this.ExecuteExportOwnCertificateCommand);
                }
                return _exportOwnCertificateCommand;
            }
        }

        /// <summary>
        /// Executes the ImportOwnCertificateCommand command.
        /// </summary>
        /// <param name="argument">The command condition.</param>
        private void ExecuteImportOwnCertificateCommand(object argument)
        {
            // The filter resource used here is OpenPrivateCertificateDlgFilter, while the trusted
            // import and the export use OpenCertificateDlgFilter.
            FileDialogDescriptor fileDialogDescriptor = new FileDialogDescriptor();
            fileDialogDescriptor.Filter = ResSettings.OpenPrivateCertificateDlgFilter;
            fileDialogDescriptor.Title = ResSettings.OpenCertificateDlgTlt;
            // Opens the dialog in the selected certificate's store directory when it has a path.
            // Otherwise the dialog's default location is used.
            if (SelectedCertificate != null && !String.IsNullOrEmpty(SelectedCertificate.StorePath))
            {
                fileDialogDescriptor.InitialDirectory = SelectedCertificate.StorePath;
            }
            if (DialogService.ShowOpenFileDialog(fileDialogDescriptor))
            {
                try
                {
                    // Keeps the private key in the machine key set, persisted and exportable, so
                    // it remains usable after this X509Certificate2 object is gone.
                    var x509KeyStorageFlags = X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet;
                    // Loads the file with an empty password, so password-protected files need one
                    // that matches. A load failure lands in the catch below.
                    X509Certificate2 source = new X509Certificate2(fileDialogDescriptor.FileName, string.Empty, x509KeyStorageFlags);

                    var securityConfiguration = Calrito.Opc.Client.Model.ApplicationManagement.Application.Configuration.SecurityConfiguration;
                    // Opens the store holding the application's own certificate. When it cannot be
                    // opened, the store steps are skipped but the configuration and settings are
                    // still updated.
                    ICertificateStore ownCertificateStore = securityConfiguration.ApplicationCertificate.OpenStore();

                    // store certificate, including private key
                    if (ownCertificateStore != null)
                    {
                        // Blocks on the lookup task. Matching by thumbprint means a re-import of
                        // the same certificate is found.
                        X509Certificate2Collection storedCertificate = ownCertificateStore.FindByThumbprint(source.Thumbprint).Result;
                        if ((storedCertificate != null) && (storedCertificate.Count > 0))
                        {
                            X509Certificate2 destination = storedCertificate[0];
                            // An existing copy without a private key is replaced by the imported
                            // one so the store holds the key. A copy that already has a key is
                            // left in place.
                            if (!destination.HasPrivateKey)
                            {
                                ownCertificateStore.Delete(destination.Thumbprint);
                                ownCertificateStore.Add(source, null);
                            }
                        }
                        else
                        {
                            // Not in the store yet, so it is added with no password.
                            ownCertificateStore.Add(source, null);
                        }
                    }

                    // update application certificate
                    securityConfiguration.ApplicationCertificate.Certificate = source;


                    // Logged at information level with the certificate subject, after the
                    // configuration has been switched to the new certificate.
                    string log = string.Format("Certificate with SubjectName \"{0}\" set as the Application Instance certificate", source.Subject);
                    ApplicationManagement.Log(TraceMasks.Information, "ExecuteImportOwnCertificateCommand", log);

                    // Wraps the imported certificate with the application store path, so a later
                    // import dialog opens there.
                    CertificateInfo selectedCertificateInfo = new CertificateInfo(source, securityConfiguration.ApplicationCertificate.StorePath);

                    // update settings
                    ApplicationManagement.ApplicationSettings.ApplicationCertificateSubject = source.Subject;
                    // Persists the settings after ApplicationCertificateSubject is set to the
                    // imported subject.
                    ApplicationManagement.SaveSettings();

                    // update OwnCertificate list
                    OwnCertificate.Clear();
                    // OwnCertificate is cleared before the add, so it never holds more than one
                    // entry. The new entry then becomes the selection.
                    OwnCertificate.Add(selectedCertificateInfo);
                    this.SelectedCertificate = selectedCertificateInfo;

                }
                catch (Exception exception)
                {
                    // Any failure, such as an unreadable file, a wrong password or a store error,
                    // is logged and not rethrown. Steps that already ran are not undone.
                    ApplicationManagement.Log(TraceMasks.Error, "ExecuteImportOwnCertificateCommand", "Could not import certificate", exception);
                }
            }

        }

        #region Export own certificate

        /// <summary>
        /// export own certificate
        /// </summary>
        /// <param name="argument"></param>
        private void ExecuteExportOwnCertificateCommand(object argument)
        {
            // The whole export, including the dialog and the settings save, is wrapped so failures
            // are logged instead of reaching the UI.
            try
            {
                var fileDialogDescriptor = new FileDialogDescriptor();
                fileDialogDescriptor.Filter = ResSettings.OpenCertificateDlgFilter;
                fileDialogDescriptor.Title = ResSettings.OpenExportCertificateDlgTlt;
                // Reopens the last export folder while it still exists, otherwise the user's
                // Personal folder. ShellViewModel must be assigned before this runs.
                fileDialogDescriptor.InitialDirectory = Directory.Exists(ShellViewModel.LastExportCertificateDirectory) ? ShellViewModel.LastExportCertificateDirectory : Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (this.OwnCertificate.Count > 0)
                {
                    // The file name is suggested only when there is an own certificate to export.
                    fileDialogDescriptor.FileName = OwnCertificate[0].GetFileName();
                }
                if (DialogService.ShowSaveFileDialog(fileDialogDescriptor))
                {
                    // Checked again after the dialog: with no own certificate, confirming the
                    // dialog writes nothing and the folder is not remembered.
                    if (this.OwnCertificate.Count > 0)
                    {
                        // Remembers the chosen folder and saves client settings before writing, so
                        // the folder is kept even if the write then fails.
                        ShellViewModel.LastExportCertificateDirectory = Path.GetDirectoryName(fileDialogDescriptor.FileName);
                        // save last directory where export file has been used
                        ShellViewModel.SaveClientSettings();

                        // RawData is the DER-encoded certificate, so the exported file carries the
                        // public certificate only and no private key.
                        File.WriteAllBytes(fileDialogDescriptor.FileName, OwnCertificate[0].Certificate.RawData);
                    }
                }
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ExecuteExportOwnCertificateCommand", "Could not export certificate", exception);
            }
        }
        #endregion Export own certificate

        /// <summary>
        /// Gets the import trusted certificate command.
        /// </summary>
        /// <value>The import trusted command.</value>
        public DelegateCommand<object> ImportTrustedCertificateCommand
        {
            // Lazily created without a CanExecute delegate, so importing a trusted certificate is
            // always possible.
            get
            {
                if (_importTrustedCertificateCommand == null)
                {
                    _importTrustedCertificateCommand = new DelegateCommand<object>(this.ExecuteImportTrustedCertificateCommand);
                }
                return _importTrustedCertificateCommand;
            }
        }

        /// <summary>
        /// Executes the ImportTrustedCertificateCommand command.
        /// </summary>
        /// <param name="argument">The command condition.</param>
        private void ExecuteImportTrustedCertificateCommand(object argument)
        {
            // The dialog starts in the selected certificate's store directory when one is
            // available.
            FileDialogDescriptor fileDialogDescriptor = new FileDialogDescriptor();
            fileDialogDescriptor.Filter = ResSettings.OpenCertificateDlgFilter;
            fileDialogDescriptor.Title = ResSettings.OpenCertificateDlgTlt;
            if (SelectedCertificate != null && !String.IsNullOrEmpty(SelectedCertificate.StorePath))
            {
                fileDialogDescriptor.InitialDirectory = SelectedCertificate.StorePath;
            }


            if (DialogService.ShowOpenFileDialog(fileDialogDescriptor))
            {
                try
                {
                    // Loads a public certificate file with no password. Parse or file errors go to
                    // the catch at the end.
                    var certificate = new X509Certificate2(fileDialogDescriptor.FileName);
                    // Matching is by thumbprint. A certificate already trusted only triggers a
                    // warning, and nothing changes.
                    foreach (var trusted in TrustedList)
                    {
                        if (trusted.Thumbprint.Equals(certificate.Thumbprint))
                        {
                            this.DialogService.ShowMessageBoxWarning(ResSettings.WarningCerticateExistsTxt, ResSettings.CertificatesTitleTxt);
                            return;
                        }
                    }

                    var securityConfiguration = Calrito.Opc.Client.Model.ApplicationManagement.Application.Configuration.SecurityConfiguration;
                    // A rejected match is not imported from the file. After confirmation the
                    // existing rejected entry is moved instead, and the method returns whatever
                    // the answer.
                    foreach (var rejected in RejectedList)
                    {
                        if (rejected.Thumbprint.Equals(certificate.Thumbprint))
                        {
                            if (DialogResult.Yes == this.DialogService.ShowMessageBoxConfirmYesNo(ResSettings.WarningCertifcateIsRejectedTxt, 
                                                                                            ResSettings.CertificatesTitleTxt))
                            {
                                // The certificate is added to the trusted store before it is
                                // removed from the rejected store, so a failure in between never
                                // leaves it in neither store. The selection is not changed on this
                                // path.
                                AddCertificateToStore(securityConfiguration.TrustedPeerCertificates, rejected.Certificate);
                                TrustedList.Add(rejected);
                                RemoveCertificateFromStore(securityConfiguration.RejectedCertificateStore, rejected.Certificate.Thumbprint);
                                RejectedList.Remove(rejected);
                            }
                            return;
                        }
                    }


                    // A certificate in neither list is added to the trusted store, wrapped with
                    // the trusted store path, appended to TrustedList and selected.
                    AddCertificateToStore(securityConfiguration.TrustedPeerCertificates, certificate);

                    CertificateInfo certInfo = new CertificateInfo(certificate, securityConfiguration.TrustedPeerCertificates.StorePath);
                    TrustedList.Add(certInfo);
                    this.SelectedCertificate = certInfo;
                }
                catch (Exception exception)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "ExecuteImportTrustedCertificateCommand", "Could not import certificate", exception);
                }
            }
        }
        #region Move to Truststore, Move to Rejected
        /// <summary>
        /// Gets the move to trust store command.
        /// </summary>
        /// <value>The move to trust store.</value>
        public DelegateCommand<object> MoveToTrusted
        {
            // Lazily created. Availability follows the selection through CanExecuteMoveToTrusted.
            get
            {
                if (_moveToTrusted == null)
                {
                    _moveToTrusted = new DelegateCommand<object>(this.ExecuteMoveToTrusted, this.CanExecuteMoveToTrusted);
                }
                return _moveToTrusted;
            }
        }

        /// <summary>
        /// Executes the MoveToTrusted command.
        /// </summary>
        /// <param name="argument">The command condition.</param>
        private void ExecuteMoveToTrusted(object argument)
        {
            // The argument is the index in RejectedList. Without a boxed int nothing happens,
            // including no change of selection.
            int? rejectedCertificateListChoice = argument as int?;

            if (rejectedCertificateListChoice.HasValue)
            {

                // The same CertificateInfo object moves between lists, so a view bound to it keeps
                // its reference.
                var cert = RejectedList[rejectedCertificateListChoice.Value];

                var securityConfiguration = Calrito.Opc.Client.Model.ApplicationManagement.Application.Configuration.SecurityConfiguration;

                // Order matters: add to the trusted store first, then delete from the rejected
                // store. AddCertificateToStore logs its errors and does not rethrow, so the list
                // and store steps after it still run.
                AddCertificateToStore(securityConfiguration.TrustedPeerCertificates, cert.Certificate);
                TrustedList.Add(cert);
 
                RemoveCertificateFromStore(securityConfiguration.RejectedCertificateStore, cert.Certificate.Thumbprint);

                RejectedList.RemoveAt(rejectedCertificateListChoice.Value);


                // Selection stays in RejectedList using the same neighbour rule as delete: the
                // index if still valid, else the last item, else unchanged.
                if (RejectedList.Count > rejectedCertificateListChoice)
                {
                    this.SelectedCertificate = RejectedList[rejectedCertificateListChoice.Value];
                }
                else if (RejectedList.Count > 0)
                {
                    this.SelectedCertificate = RejectedList[RejectedList.Count - 1];
                }
            }
        }

        /// <summary>
        /// Determines whether this instance [can MoveToTrusted command] the specified command's argument.
        /// </summary>
        /// <param name="argument">The command argument.</param>
        /// <returns><c>true</c> if this instance [can MoveToTrusted command] the specified command argument; otherwise, <c>false</c>.</returns>
        private bool CanExecuteMoveToTrusted(object argument)
        {
            // Enabled only while the selection is an entry of the rejected list.
            if ((SelectedCertificate != null) && (RejectedList.Contains(SelectedCertificate)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the movetorejectd command.
        /// </summary>
        /// <value>The move movetorejectd.</value>
        public DelegateCommand<object> MoveToRejected
        {
            // Lazily created. Availability follows the selection through CanExecuteMoveToRejected.
            get
            {
                if (_moveToRejected == null)
                {
                    _moveToRejected = new DelegateCommand<object>(this.ExecuteMoveToRejected, this.CanExecuteMoveToRejected);
                }
                return _moveToRejected;
            }
        }

        /// <summary>
        /// Executes the MoveToRejected command.
        /// </summary>
        /// <param name="argument">The command condition.</param>
        private void ExecuteMoveToRejected(object argument)
        {
            // Mirror of ExecuteMoveToTrusted: the index is into TrustedList and the target is the
            // rejected store.
            int? trustedCertificateListChoice = argument as int?;

            if (trustedCertificateListChoice.HasValue)
            {

                var cert = TrustedList[trustedCertificateListChoice.Value];

                var securityConfiguration = Calrito.Opc.Client.Model.ApplicationManagement.Application.Configuration.SecurityConfiguration;

                // Adds to the rejected store before deleting from the trusted store. The delete
                // helper also refreshes the certificate validator.
                AddCertificateToStore(securityConfiguration.RejectedCertificateStore, cert.Certificate);
                RejectedList.Add(cert);

                RemoveCertificateFromStore(securityConfiguration.TrustedPeerCertificates, cert.Certificate.Thumbprint);

                TrustedList.RemoveAt(trustedCertificateListChoice.Value);

                // Trace with two trusted items and index 1 moved: Count becomes 1, not > 1, so the
                // remaining item at index 0 is selected.
                if (TrustedList.Count > trustedCertificateListChoice)
                {
                    this.SelectedCertificate = TrustedList[trustedCertificateListChoice.Value];
                }
                else if (TrustedList.Count > 0)
                {
                    this.SelectedCertificate = TrustedList[TrustedList.Count - 1];
                }
            }
        }

        /// <summary>
        /// Determines whether this instance [can MoveToRejected command] the specified command's argument.
        /// </summary>
        /// <param name="argument">The command argument.</param>
        /// <returns><c>true</c> if this instance [can MoveToRejected command] the specified command argument; otherwise, <c>false</c>.</returns>
        private bool CanExecuteMoveToRejected(object argument)
        {
            // Enabled only while the selection is an entry of the trusted list.
            if ((SelectedCertificate != null) && (TrustedList.Contains(SelectedCertificate)))
            {
                return true;
            }
            return false;
        }
        #endregion Move to Truststore, Move to Rejected


        /// <summary>
        /// Enumerate certificates from store
        /// </summary>
        /// <param name="certificateStoreIdentifier">store</param>
        /// <returns>list of certificates</returns>
        private X509Certificate2Collection EnumerateCertificatesFromStore(CertificateStoreIdentifier certificateStoreIdentifier)
        {
            // Returns null when the identifier or opened store is null, so callers must check for
            // null. The enumeration task is waited on synchronously, and its exceptions are not
            // caught here.
            if (certificateStoreIdentifier != null)
            {
                ICertificateStore store = certificateStoreIdentifier.OpenStore();
                if (store != null)
                {
                    return store.Enumerate().Result;
                }
            }
            return null;
        }

        /// <summary>
        /// Add certificate to store
        /// </summary>
        /// <param name="certificateStoreIdentifier">store</param>
        /// <param name="certificate">certificate</param>
        private void AddCertificateToStore(CertificateStoreIdentifier certificateStoreIdentifier, X509Certificate2 certificate)
        {
            // A null identifier is a silent no-op. All other failures are logged and swallowed, so
            // callers go on to update their lists either way.
            if (certificateStoreIdentifier != null)
            {
                try
                {
                    ICertificateStore store = certificateStoreIdentifier.OpenStore();
                    if (store != null)
                    {
                        // Check if the certificate already exist
                        X509Certificate2Collection certificates = store.FindByThumbprint(certificate.Thumbprint).Result;
                        // Adds only when no certificate with the same thumbprint is present, so
                        // adding twice leaves one copy and just logs that it exists.
                        if ((certificates == null) || (certificates.Count == 0))
                        {
                            // Add certificate
                            store.Add(certificate, null).Wait();
                            string log = string.Format("Certificate with SubjectName \"{0}\" added to Store", certificate.Subject);
                            ApplicationManagement.Log(TraceMasks.Information, "AddCertificateToStore", log);
                        }
                        else
                        {
                            string log = string.Format("Certificate with SubjectName \"{0}\" already exists in Store", certificate.Subject);
                            ApplicationManagement.Log(TraceMasks.Information, "AddCertificateToStore", log);
                        }
                    }
                }
                catch (Exception exception)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "AddCertificateToStore", exception.Message, exception);
                }
            }
        }

        /// <summary>
        ///  Remove certificate from store
        /// </summary>
        /// <param name="certificateStoreIdentifier">store</param>
        /// <param name="thumbprint">thumbprint</param>
        /// <returns>removed or not</returns>
        private bool RemoveCertificateFromStore(CertificateStoreIdentifier certificateStoreIdentifier, string thumbprint)
        {
            // Returns the store's Delete result, or false when the identifier is null or an
            // exception is caught. Callers in this class ignore the value.
            if (certificateStoreIdentifier != null)
            {
                try
                {
                    bool result = false;
                    ICertificateStore store = certificateStoreIdentifier.OpenStore();
                    if (store != null)
                    {
                        // Blocks on the delete task.
                        result = store.Delete(thumbprint).Result;
                    }
                    string log = string.Format("Certificate with thumbprint \"{0}\" removed from Store", thumbprint);
                    ApplicationManagement.Log(TraceMasks.Information, "RemoveCertificateFromTrustStore", log);

                    // Passes the current security configuration to the certificate validator after
                    // each delete, blocking until that call completes.
                    Application.Configuration.CertificateValidator.Update(Application.Configuration.SecurityConfiguration).Wait();

                    return result;
                }
                catch (Exception exception)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "RemoveCertificateFromStore", exception.Message, exception);
                }
            }
            return false;
        }
        #endregion Properties

        #region Properties

        /// <summary>
        /// Gets or sets the selected certificate.
        /// </summary>
        /// <value>The selected certificate.</value>
        public CertificateInfo SelectedCertificate
        {
            // The getter has no side effects. All of the work happens in the setter.
            get { return _selectedCertif; }
            set
            {
                // Only a real change raises PropertyChanged and the command refresh. Setting the
                // same value again does nothing.
                if (_selectedCertif != value)
                {
                    _selectedCertif = value;
                    OnPropertyChanged("SelectedCertificate");

                    // Only these four commands depend on the selection. Reading the properties
                    // also creates any command not yet built.
                    this.RaiseCanExecuteChangedCommand(this.DeleteTrustedListCommand);
                    this.RaiseCanExecuteChangedCommand(this.DeleteRejectedListCommand);
                    this.RaiseCanExecuteChangedCommand(this.MoveToRejected);
                    this.RaiseCanExecuteChangedCommand(this.MoveToTrusted);

                }
            }
        }

        /// <summary>
        /// Provides the last export directory and SaveClientSettings to the export command. Nothing
        /// here assigns it, so it must be set from outside before export.
        /// </summary>
        public IShellViewModel ShellViewModel { get; set; }

        /// <summary>
        /// Gets or sets information about the trusted certificate.
        /// </summary>
        /// <value>The trusted list.</value>
        public SortableObservableCollection<CertificateInfo> TrustedList { get; set; }

        /// <summary>
        /// Gets or sets information about the rejected certificate.
        /// </summary>
        /// <value>The rejected list.</value>
        public SortableObservableCollection<CertificateInfo> RejectedList { get; set; }

        /// <summary>
        /// Gets or sets information about the own certificate.
        /// </summary>
        /// <value>The own certificate list.</value>
        public SortableObservableCollection<CertificateInfo> OwnCertificate { get; set; }

        /// <summary>
        /// Gets or sets information about the dialog service.
        /// </summary>
        /// <value>The dialogService.</value>
        public IDialogService DialogService
        {
            // Falls back to a new DialogService on first read. A caller can assign a different
            // implementation through the setter beforehand.
            get
            {
                if (this._dialogService == null)
                {
                    this._dialogService = new DialogService();
                }
                return this._dialogService;
            }
            set
            {
                // Assigning null is allowed: the next read creates a default DialogService again.
                this._dialogService = value;
            }
        }

        #endregion Properties
    }
}
