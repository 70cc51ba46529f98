/*
 * Backs a dialog that collects OPC UA connection settings (endpoint URL or reverse-connect client
 * URL, security mode and policy, message encoding and user identity) and turns them into a
 * ClientSession. The device tree in Devices feeds SelectedItem and SelectedEndpointDescription,
 * whose setters copy endpoint data into the editable fields; editing a field by hand can drop the
 * tree selection and return the dialog to manual settings. The indexer and Error produce
 * validation messages whose prefixes decide whether the OK and validate commands are enabled.
 * Validation runs a trial connect on a BackgroundWorker, while OK builds the final session, saves
 * the discovery and recent lists, and closes the views.
 */
namespace Calrito.Opc.Client.SessionConnect {
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows;
    using Microsoft.Practices.Prism.Commands;
    using Calrito.Opc.Client.Interfaces.Services;
    using Calrito.Opc.Client.Interfaces.Services.DialogService;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.Model.Interfaces;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.Services;
    using Calrito.Opc.Client.SessionConnect.Resources;
    using Calrito.Opc.Client.SessionConnect.SessionModel;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Client;
    using global::Opc.Ua;

    /// <summary>
    /// Represents the View Model for the Session Connect View
    /// </summary>
    public class SessionConnectViewModel : BaseViewModel, ISessionConnectViewModel {
        #region Fields

        /// <summary>
        /// Created on first read of the DialogService property unless a value is assigned through
        /// its setter first.
        /// </summary>
        private IDialogService _dialogService;
        /// <summary>
        /// Created on first use by either the OK or the validate command and reused afterwards;
        /// SetBusyState is called before the slow session work starts.
        /// </summary>
        private IBusyCursorService _busyCursorService;
        /// <summary>
        /// Runs ValidateSession off the UI thread. It is disposed when OK completes, when Cancel
        /// finds it idle, or by ValidateSession itself when a cancel is pending.
        /// </summary>
        private BackgroundWorker _validationWorker;
        /// <summary>
        /// Static, so the flag is shared by every instance; the constructor resets it so a new
        /// dialog can be cancelled even after an earlier one closed. Once OK or Cancel has run it
        /// is true, which makes a later Cancel do nothing.
        /// </summary>
        private static bool _isClosed = false;
        /// <summary>
        /// True while a validation run is in progress; both CanExecute methods return false while
        /// it is set, which keeps RunWorkerAsync from being called on a worker that is still busy.
        /// </summary>
        private bool _isWorkValidate;
        /// <summary>
        /// Remembers the user name when the identity type switches to Anonymous or Certificate, so
        /// switching back to UserName can restore it.
        /// </summary>
        private string _lastUserName;
        /// <summary>
        /// Scratch values for the indexer's host comparison between a server's first endpoint URL
        /// and its discovery URL; only the indexer uses them.
        /// </summary>
        Uri _enteredUri;
        Uri _returnedUri;
        private string _transportProfileUri;
        #endregion

        #region Constructors

        public SessionConnectViewModel() : base() {
            // Order matters: Devices must exist before InitializeSessionConnect adds the tree
            // items and calls Initialize, which fills the option lists that the property setters
            // read later. Only DoWork is handled on the worker, so ValidateSession does all of its
            // own cleanup in its finally block.
            _isClosed = false;
            Title = ResSession.Title;
            this.Devices = new ObservableCollection<SessionConnectDisplayItem>();
            this.InitializeSessionConnect();
            _validationWorker = new BackgroundWorker();
            _validationWorker.DoWork += ValidationWorker_DoWork;
            _validationWorker.WorkerSupportsCancellation = true;
        }

        void ValidationWorker_DoWork(object sender, DoWorkEventArgs e) {
            // DoWork runs on a thread-pool thread, so everything ValidateSession sets, including
            // CanCreateSession and its change notifications, is raised off the UI thread.
            ValidateSession();
        }
        #endregion

        #region Commands

        /// <summary>
        /// Backing field for ValidateConnectionCommand, created on first read of that property.
        /// </summary>
        DelegateCommand<object> _validateConnectionCommand;
        /// <summary>
        /// Gets the ok command
        /// </summary>
        public DelegateCommand<object> OkCommand {
            get {
                // Created on first read with CanExecuteOkCommand as its guard; setters refresh it
                // through RaiseCanExecuteChangedCommand whenever an input that feeds Error
                // changes.
                if (this._okCommand == null) {
                    this._okCommand = new DelegateCommand<object>(this.ExecuteOkCommand, this.CanExecuteOkCommand);
                }

                return this._okCommand;
            }
        }
        DelegateCommand<object> _okCommand;
        /// <summary>
        /// Execute the ok command
        /// </summary>
        private void ExecuteOkCommand(object argument) {
            // Builds the final session from the current fields, applies the chosen discovery
            // endpoint only when it carries a server certificate, and names the session from Name.
            // The result stays in _sessionAPI, which the Session property exposes after the dialog
            // closes.
            try {
                if (_busyCursorService == null) {
                    _busyCursorService = new BusyCursorService();
                }
                _busyCursorService.SetBusyState();
                this._sessionAPI = this.CreateASessionApi();
                if (this._sessionAPI != null) {
                    if ((this.SelectedEndpointDescription != null) && (this.SelectedEndpointDescription.ServerCertificate != null)) {
                        this._sessionAPI.InitializeWithDiscoveryEndpointDescription(this.SelectedEndpointDescription);
                    }
                    this._sessionAPI.SessionName = this.Name;
                }
                // Save(false) stores the custom and reverse-connect discovery lists and also
                // writes out the recently used endpoints, which Cancel leaves unsaved.
                this.Save(false);

                this.ShowDialogResult = true;
                if (_sessionAPI != null) {
                    // Advances the default-name counter when the accepted name contains the
                    // current count. Example: with CountSession 3 the proposed name ends in 3, so
                    // accepting it raises the counter to 4 for the next dialog; a typed name
                    // without the digit 3 leaves it at 3.
                    if (_sessionAPI.SessionName.Contains(ApplicationManagement.CountSession.ToString())) {
                        ApplicationManagement.CountSession++;
                    }
                }
            }
            catch (System.Security.Cryptography.CryptographicException ex) {
                // Loading the identity certificate in CreateASessionApi can throw
                // CryptographicException, for example on a wrong password; it is logged with an
                // extra prefix and the dialog result is set to false.
                ApplicationManagement.Log(TraceMasks.Error, "SessionConnectViewModel", ResSession.CertificateGeneratedExceptionTxt + ex.Message, ex);
                this.ShowDialogResult = false;
            }
            catch (Exception ex) {
                ApplicationManagement.Log(TraceMasks.Error, "SessionConnectViewModel", ex.Message, ex);
                this.ShowDialogResult = false;
            }
            finally {
                // Runs on success and failure alike: the dialog is marked closed, the worker
                // disposed and the views asked to close, so OK always ends the dialog even when
                // session creation failed.
                _isClosed = true;
                _validationWorker.Dispose();
                this.RequestCloseViews();
            }
        }

        /// <summary>
        /// Test if the ok command can be executed
        /// </summary>
        private bool CanExecuteOkCommand(object argument) {
            // Disabled while validation runs. Otherwise only messages with the mandatory or
            // non-applicable prefix block OK, while applicable-prefix warnings do not. Example: an
            // Error holding only the applicable-prefix different-URL text returns true.
            if (this._isWorkValidate) {
                return false;
            }
            else {
                if (Error == string.Empty) {
                    return true;
                }
                else {
                    if (Error.Contains(ControlLibrary.Validation.ValidationResultPrefixes.MandatoryPrefix) || Error.Contains(ControlLibrary.Validation.ValidationResultPrefixes.InvalidNonAplicablePrefix)) {
                        return false;
                    }
                    else {
                        return true;
                    }
                }
            }
        }
        DelegateCommand<object> _cancelCommand;
        public DelegateCommand<object> CancelCommand {
            get {
                // Created without a CanExecute guard, so Cancel stays enabled during validation;
                // ExecuteCancelCommand deals with a running worker itself.
                if (this._cancelCommand == null) {
                    this._cancelCommand = new DelegateCommand<object>(this.ExecuteCancelCommand);
                }

                return this._cancelCommand;
            }
        }
        /// <summary>
        /// Execute the cancel command
        /// </summary>
        private void ExecuteCancelCommand(object argument) {
            // EndEdit must succeed and the dialog must not already be closed; because _isClosed is
            // static and already true after OK or Cancel, a second Cancel does nothing.
            if (this.EndEdit() && !_isClosed) {
                // Save(true) stores the discovery lists and adds the selected endpoint to the
                // recent list in memory, but does not call SaveEndPoints.
                this.Save(true);
                // CancelAsync only sets CancellationPending; the trial connect keeps running, and
                // ValidateSession disposes the worker in its finally block when it sees that flag.
                if (this._validationWorker.IsBusy) {
                    this._validationWorker.CancelAsync();
                }
                else {
                    _validationWorker.Dispose();
                }
                this.ShowDialogResult = false;
                _isClosed = true;
                this.RequestCloseViews();
            }
        }
        /// <summary>
        /// Validate the connection
        /// </summary>
        public DelegateCommand<object> ValidateConnectionCommand {
            get {
                if (this._validateConnectionCommand == null) {
                    this._validateConnectionCommand = new DelegateCommand<object>(this.ExecuteValidateConnectionCommand, this.CanExecuteValidateConnectionCommand);
                }

                return this._validateConnectionCommand;
            }
        }
        /// <summary>
        /// Execute the validation connection command
        /// </summary>
        private void ExecuteValidateConnectionCommand(object argument) {
            // Any session left from an earlier run is dropped before the new trial;
            // ValidateSession creates and disposes its own.
            _sessionAPI = null;
            if (_busyCursorService == null)
            {
                _busyCursorService = new BusyCursorService();
            }
            _busyCursorService.SetBusyState();
            // Clears the shown result, then sets _isWorkValidate and refreshes both commands so
            // their CanExecute returns false before the worker starts. That order keeps a second
            // click from calling RunWorkerAsync on a busy worker, which throws
            // InvalidOperationException.
            CanCreateSession = ValidationStates.NotValidated;
            this._isWorkValidate = true;
            this.RaiseCanExecuteChangedCommand(this.ValidateConnectionCommand);
            this.RaiseCanExecuteChangedCommand(this.OkCommand);
            _validationWorker.RunWorkerAsync();
        }
        /// <summary>
        /// Create a session API with all the credentials
        /// </summary>
        private ClientSession CreateASessionApi() {
            // Returns null when the selected identity type is none of the three handled cases,
            // because userIdentity stays null and no session is created; both callers check for
            // null before using the result.
            ClientSession sessionApi = null;

            UserIdentity userIdentity = null;
            switch (this.SelectedUserIdentityType) {
                case UserTokenType.Anonymous: {
                        // An anonymous identity carries no credentials; UserName and Password are
                        // read only in the UserName case.
                        userIdentity = new UserIdentity();
                        break;
                    }
                case UserTokenType.UserName: {
                        userIdentity = new UserIdentity(this.UserName, this.Password);
                        break;
                    }
                case UserTokenType.Certificate: {
                        // Certificate holds a file path. The file is loaded with Password; its key
                        // is kept in the machine key store as exportable only while the
                        // certificate lives, not persisted.
                        userIdentity = new UserIdentity(new X509IdentityToken {
                            Certificate = new X509Certificate2(this.Certificate, this.Password, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet)
                        }.Certificate);
                    }
                    break;
            }

            if (userIdentity != null) {
                SecurityPolicy securityPolicy = SecurityPolicy.None;
                // The policy name from the combo box is parsed case-insensitively; the return
                // value of TryParse is ignored, so its out value is used whether or not parsing
                // succeeded.
                Enum.TryParse<SecurityPolicy>(this.SelectedSecurityPolicy, true, out securityPolicy);
                if (UseReverseConnect)
                {
                    // Reverse connect uses ClientUrl and ApplicationUri instead of Url.
                    sessionApi = ApplicationManagement.Application.CreateReverseConnectSession(ClientUrl, ApplicationUri, SelectedSecurityMode, securityPolicy, SelectedMessageEncoding, userIdentity, null);
                }
                else
                {
                    sessionApi = ApplicationManagement.Application.CreateSession(this.Url, this.SelectedSecurityMode, securityPolicy, this.SelectedMessageEncoding, userIdentity, null);
                }
                
            }

            return sessionApi;
        }

        /// <summary>
        /// Contains the session connection validation logic
        /// </summary>
        private void ValidateSession() {
            try {
                // Turns off decoding of custom data types and type dictionaries for the trial
                // connect; the finally block turns both back on, so the configuration is restored
                // even when connecting throws.
                ApplicationManagement.Application.ClientToolkitConfiguration.DecodeCustomDataTypes = false;
                ApplicationManagement.Application.ClientToolkitConfiguration.DecodeDataTypeDictionaries = false;
                // Uses the same creation path as OK, so a successful validation tests the same
                // settings OK will later use.
                this._sessionAPI = this.CreateASessionApi();
                if (this._sessionAPI != null) {
                    if ((this.SelectedEndpointDescription != null) && (this.SelectedEndpointDescription.ServerCertificate != null)) {
                        this._sessionAPI.InitializeWithDiscoveryEndpointDescription(this.SelectedEndpointDescription);
                    }
                  // Connects and immediately disconnects; reaching the next line means the connect
                  // and disconnect calls did not throw, and only then is the state set to
                  // Validated.
                  this._sessionAPI.Connect(false, true);
                  this._sessionAPI.Disconnect(false);
                    CanCreateSession = ValidationStates.Validated;
                    ApplicationManagement.Log(TraceMasks.Information, "SessionConnectViewModel", ResSession.SuccessfulValidationTxt, null);
                }
            }
            catch (System.Security.Cryptography.CryptographicException certificateException) {
                // A certificate load failure only logs and sets ShowDialogResult to false;
                // CanCreateSession keeps the NotValidated value set when the run started.
                ApplicationManagement.Log(TraceMasks.Error, "SessionConnectViewModel", ResSession.CertificateGeneratedExceptionTxt + certificateException.Message, certificateException);
                this.ShowDialogResult = false;
            }
            catch (Exception ex) {
                // Any other exception from creating, connecting or disconnecting marks the state
                // ErrorValidation, which switches the tooltip to the error text.
                CanCreateSession = ValidationStates.ErrorValidation;
                ApplicationManagement.Log(TraceMasks.Error, "SessionConnectViewModel", ex.Message, ex);
            }
            finally {
                ApplicationManagement.Application.ClientToolkitConfiguration.DecodeCustomDataTypes = true;
                ApplicationManagement.Application.ClientToolkitConfiguration.DecodeDataTypeDictionaries = true;
                // Clearing _isWorkValidate before raising CanExecuteChanged lets both commands
                // become enabled again.
                this._isWorkValidate = false;
                // Exceptions in this cleanup are swallowed, so the finally block always finishes;
                // when no session was created, _sessionAPI is already null.
                try {
                    // CancellationPending is true only after Cancel called CancelAsync, so in that
                    // case the worker is disposed here once the dialog has gone.
                    if (_validationWorker.CancellationPending) {
                        _validationWorker.Dispose();
                    }
                    this.RaiseCanExecuteChangedCommand(this.ValidateConnectionCommand);
                    this.RaiseCanExecuteChangedCommand(this.OkCommand);
                    this._sessionAPI.Dispose();
                    this._sessionAPI = null;
                }
                catch (Exception) {
                }
            }
        }
        /// <summary>
        /// Test if the validation connection command can be executed
        /// </summary>
        private bool CanExecuteValidateConnectionCommand(object argument) {
            // Same rule as CanExecuteOkCommand: disabled during a run, enabled when Error is empty
            // or holds only applicable-prefix warnings, and disabled by any mandatory or
            // non-applicable message.
            string error = this.Error;
            if (this._isWorkValidate) {
                return false;
            }
            else {
                if (error == string.Empty) {
                    return true;
                }
                else {
                    if (error.Contains(ControlLibrary.Validation.ValidationResultPrefixes.MandatoryPrefix)) {
                        return false;
                    }
                    else if (error.Contains(ControlLibrary.Validation.ValidationResultPrefixes.InvalidNonAplicablePrefix)) {
                        return false;
                    }
                    else {
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Call the file dialog service
        /// </summary>
        DelegateCommand<object> _selectFilePathCommand;
        public DelegateCommand<object> SelectFilePathCommand {
            get {
                if (this._selectFilePathCommand == null) {
                    this._selectFilePathCommand = new DelegateCommand<object>(this.ExecuteSelectFilePathCommand, this.CanExecuteSelectFilePathCommand);
                }

                return this._selectFilePathCommand;
            }
        }
        private void ExecuteSelectFilePathCommand(object argument) {
            try {
                // Opens a file dialog filtered to certificate files; on confirmation the path is
                // stored in Certificate, which CreateASessionApi later loads with Password. Any
                // failure is logged and leaves Certificate unchanged.
                FileDialogDescriptor fileDialogDescriptor = new FileDialogDescriptor();
                fileDialogDescriptor.Filter = ResSession.OpenCertificateDialgFilter;
                fileDialogDescriptor.Title = ResSession.OpenCertificateDialgTlt;
                if (this.DialogService.ShowOpenFileDialog(fileDialogDescriptor)) {
                    this.Certificate = fileDialogDescriptor.FileName;
                    // The Certificate setter already raises these when the path changes; the
                    // explicit calls also refresh the view when the same file is picked again.
                    this.OnPropertyChanged("Certificate");
                    this.RaiseCanExecuteChangedCommand(this.OkCommand);
                    this.RaiseCanExecuteChangedCommand(this.ValidateConnectionCommand);
                }
            }
            catch (Exception ex) {
                ApplicationManagement.Log(TraceMasks.Error, "SessionConnectViewModel", ex.Message, ex);
            }
        }

        /// <summary>
        /// Determines the validity of the CanExecuteSelectFilePathCommand
        /// </summary>
        private bool CanExecuteSelectFilePathCommand(object argument) {
            return true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the dialog service
        /// </summary>
        public IDialogService DialogService {
            get {
                // A value assigned through the setter before the first read replaces the default
                // DialogService instance.
                if (this._dialogService == null) {
                    this._dialogService = new Calrito.Opc.Client.Services.DialogService();
                }

                return this._dialogService;
            }

            set {
                this._dialogService = value;
            }
        }
        /// <summary>
        ///  Gets the current session API
        /// </summary>
        public ClientSession Session {
            get {
                // Holds the session built by OK. After a validation run the field is null, because
                // ValidateSession disposes and clears it.
                return this._sessionAPI;
            }
        }
        private ClientSession _sessionAPI;

        /// <summary>
        /// Gets the collection of devices
        /// </summary>
        public ObservableCollection<SessionConnectDisplayItem> Devices { get; set; }

        /// <summary>
        /// Gets or sets the session validation property
        /// </summary>
        public ValidationStates CanCreateSession {
            get {
                return this._canCreateSession;
            }

            set {
                // Only a real change updates the tooltip and raises the notification. Each state
                // maps to its tooltip: Validated to the success text, ErrorValidation to the error
                // text, NotValidated to an empty string.
                if (this._canCreateSession != value) {
                    this._canCreateSession = value;
                    switch (this._canCreateSession) {
                        case ValidationStates.Validated: {
                                this.CanCreateSessionTlt = ResSession.SuccessfulValidationTxt;
                                break;
                            }

                        case ValidationStates.ErrorValidation: {
                                this.CanCreateSessionTlt = ResSession.ErrorValidationTxt;
                                break;
                            }

                        case ValidationStates.NotValidated: {
                                this.CanCreateSessionTlt = string.Empty;
                                break;
                            }
                    }

                    OnPropertyChanged("CanCreateSession");
                }
            }
        }
        private ValidationStates _canCreateSession;

        /// <summary>
        /// Gets or sets the session validation tooltip
        /// </summary>
        public string CanCreateSessionTlt {
            get {
                return this._canCreateSessionTlt;
            }

            set {
                if (this._canCreateSessionTlt != value) {
                    this._canCreateSessionTlt = value;
                    OnPropertyChanged("CanCreateSessionTlt");
                }
            }
        }
        private string _canCreateSessionTlt;

        /// <summary>
        /// Gets or sets the SelectedValue
        /// </summary>
        public SessionConnectDisplayItem SelectedItem {
            get {
                return this._selectedItem;
            }
            set {
                // The previously selected tree item is re-initialised before anything else.
                // Selecting null stops after that step and leaves every field as it was. A
                // non-null item resets the security mode to None and the encoding to Binary and
                // clears the endpoint fields; a UaServerDisplayItem then fills in its application
                // description and capabilities.
                this._selectedItem = value;              
                if (_oldSelectedItem != null)
                {
                    _oldSelectedItem.Initialize();
                }
                _oldSelectedItem = value;
                if (_selectedItem == null) { return; }
                else
                {

                    // These go through their setters, so each resets CanCreateSession to
                    // NotValidated, and mode None rebuilds the policy list to hold only None.
                    this.SelectedSecurityMode = MessageSecurityMode.None;
                    this.SelectedMessageEncoding = MessageEncoding.Binary;
                    UpdateEndpointFields(null);
                    if (_selectedItem is UaServerDisplayItem)
                    {
                        UaServerDisplayItem selected = _selectedItem as UaServerDisplayItem;
                        if (selected.ApplicationDescription != null)
                        {
                            // ApplicationDescription is optional on the item; when it is null the
                            // application fields stay as UpdateEndpointFields cleared them.
                            this.ApplicationName = selected.ApplicationDescription.ApplicationName.Text;
                            this.ApplicationType = selected.ApplicationDescription.ApplicationType.ToString();
                            this.ApplicationUri = selected.ApplicationDescription.ApplicationUri;
                            this.ProductUri = selected.ApplicationDescription.ProductUri;
                        }
                        this.ServerCapabilities = selected.ServerCapabilities;

                    }
                    // SelectedUserIdentityType is raised so the view re-reads its validation,
                    // which checks the new item's accepted identity types.
                    this.OnPropertyChanged("SelectedUserIdentityType");
                    this.OnPropertyChanged("SelectedItem");
                }
            }
        }
        private SessionConnectDisplayItem _selectedItem;
        private SessionConnectDisplayItem _oldSelectedItem;

        /// <summary>
        /// Gets or sets if the fields are reset when switching to manual mode
        /// </summary>
        public bool ResetFieldsForManualMode {
            // Read and cleared by the Url, ClientUrl and UseReverseConnect setters: while it is
            // true, changing one of them with a discovered item selected deselects the item and
            // clears the endpoint data before the new value is stored.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets if the focus is on the SecurityMode
        /// </summary>
        public bool SecurityModeBoxFocused {
            // The SecurityMode, MessageEncoding and SecurityPolicy focus flags work alike: when
            // the matching setter gets a new value while its flag is true and a discovered item is
            // selected, the item is deselected and the flag cleared, so the choice counts as a
            // manual edit.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets if the focus is on the MessageEncoding
        /// </summary>
        public bool MessageEncodingBoxFocused
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets if the focus is on the SecurityPolicy
        /// </summary>
        public bool SecurityPolicyBoxFocused
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the selected endpoint description
        /// </summary>
        public EndpointDescriptionEx SelectedEndpointDescription
        {
            get {
                return this._selectedEndpointDescription;
            }
            set {
                // Runs on a new value, and also on the same value whenever the selected tree item
                // has a Name, so re-selecting an endpoint refreshes the fields. Assigning null
                // only stores null: no fields are cleared and no notifications are raised.
                if ((this._selectedEndpointDescription != value) 
                    || (SelectedItem != null && SelectedItem.Name != null)) {
                  this._selectedEndpointDescription = value;
                  if (this._selectedEndpointDescription != null) {
                    this.CanCreateSession = ValidationStates.NotValidated;
                    SelectedSecurityMode = this._selectedEndpointDescription.SecurityMode;
                    // UpdateEndpointFields sets Url, whose setter may rebuild ListMessageEncoding
                    // and pick an encoding; assigning SelectedMessageEncoding afterwards makes the
                    // endpoint's own encoding win.
                    UpdateEndpointFields(_selectedEndpointDescription);
                    SelectedSecurityPolicy = _selectedEndpointDescription.SecurityPolicy;
                    // Encoding[0] takes the first encoding the endpoint lists, so the endpoint
                    // must list at least one.
                    SelectedMessageEncoding = _selectedEndpointDescription.Encoding[0];
                    OnPropertyChanged("SelectedEndpointDescription");
                    OnPropertyChanged("Url");
                    OnPropertyChanged("ApplicationName");
                    OnPropertyChanged("ApplicationType");
                    OnPropertyChanged("ApplicationUri");
                    OnPropertyChanged("ProductUri");
                    OnPropertyChanged("TransportProfileUri");
                    this.RaiseCanExecuteChangedCommand(this.OkCommand);
                    this.RaiseCanExecuteChangedCommand(this.ValidateConnectionCommand);
                  }
                }
            }
        }
        private EndpointDescriptionEx _selectedEndpointDescription;

        /// <summary>
        /// Gets or sets the password
        /// </summary>
        public string Password {
            get {
                return this._password;
            }
            set {
                // Refreshes both commands like the other credential fields; CreateASessionApi uses
                // the value for both the UserName and the Certificate identity.
                if (this._password != value) {
                    this._password = value;
                    this.OnPropertyChanged("Password");
                    this.RaiseCanExecuteChangedCommand(this.OkCommand);
                    this.RaiseCanExecuteChangedCommand(this.ValidateConnectionCommand);
                }
            }
        }
        /// <summary>
        /// Starts empty rather than null, and Initialize sets it to empty again.
        /// </summary>
        private string _password = "";

        /// <summary>
        /// Gets or sets the certificate
        /// </summary>
        public string Certificate {
            get {
                return this._certificate;
            }
            set {
                // Holds a file path, not certificate data; an empty path with the Certificate
                // identity type is reported as mandatory by the indexer and blocks both commands.
                if (this._certificate != value) {
                    this._certificate = value;
                    this.OnPropertyChanged("Certificate");
                    this.RaiseCanExecuteChangedCommand(this.OkCommand);
                    this.RaiseCanExecuteChangedCommand(this.ValidateConnectionCommand);
                }
            }
        }
        private string _certificate;

        /// <summary>
        /// Gets or sets the user name
        /// </summary>
        public string UserName {
            get {
                return this._userName;
            }
            set {
                // Required only for the UserName identity type; the indexer reports an empty name
                // as mandatory in that case.
                if (this._userName != value) {
                    this._userName = value;
                    this.OnPropertyChanged("UserName");
                    this.RaiseCanExecuteChangedCommand(this.OkCommand);
                    this.RaiseCanExecuteChangedCommand(this.ValidateConnectionCommand);
                }
            }
        }
        private string _userName;

        /// <summary> 
        /// Get the enabled or not property for the user name 
        /// </summary> 
        public bool IsUserAnonymous {
            get {
                // True for UserName and Certificate identities and false only for Anonymous,
                // matching its use as the enabled flag for the user name field.
                return this.SelectedUserIdentityType != UserTokenType.Anonymous;
            }
        }

        public bool IsUserVisible {
            get {
                // False only when the Certificate identity is selected.
                return this.SelectedUserIdentityType != UserTokenType.Certificate;
            }
        }
        /// <summary>
        /// Gets or sets the list of security policies
        /// </summary>
        public ObservableCollection<string> ListSecurityPolicy {
            get {
                return this._listsecurityPolicy;
            }
            set {
                if (this._listsecurityPolicy != value) {
                    this._listsecurityPolicy = value;
                    OnPropertyChanged("ListSecurityPolicy");
                }
            }
        }
        private ObservableCollection<string> _listsecurityPolicy;

        /// <summary>
        /// Gets or sets the selected scurity policy
        /// </summary>
        public string SelectedSecurityPolicy {
            get {
                // While nothing is chosen, takes the first entry of ListSecurityPolicy and stores
                // it. Example: after selecting mode None the list holds only None, so an unset
                // policy reads as None. ListSecurityPolicy must already exist, which Initialize
                // ensures.
                if (this._selectedSecurityPolicy == null && this.ListSecurityPolicy.Count > 0) {
                    this._selectedSecurityPolicy = this.ListSecurityPolicy[0];
                }
                return this._selectedSecurityPolicy;
            }

            set {
                // Only the deselect step depends on a real change; the value is stored and
                // validation reset on every assignment.
                if (this.SelectedItem != null && this.SelectedItem.IsSelected && this._selectedSecurityPolicy != value) {
                    if (this.SelectedItem is EndPointDisplayItem || this.SelectedItem is UaServerDisplayItem) {
                        if (this.SecurityPolicyBoxFocused)
                        {
                            this.SelectedItem.IsSelected = false;
                            this.SecurityPolicyBoxFocused = false;
                        }
                    }
                }
                this._selectedSecurityPolicy = value;
                this.CanCreateSession = ValidationStates.NotValidated;
                this.OnPropertyChanged("SelectedSecurityPolicy");
            }
        }
        private string _selectedSecurityPolicy;

        /// <summary>
        /// Gets or sets the list of Message Encoding
        /// </summary>
        public ObservableCollection<MessageEncoding> ListMessageEncoding
        {
            get
            {
                return _listMessageEncoding;
            }
            set
            {
                if (this._listMessageEncoding != value)
                {
                    this._listMessageEncoding = value;
                    OnPropertyChanged("ListMessageEncoding");
                }
            }
        }
        private ObservableCollection<MessageEncoding> _listMessageEncoding;

        /// <summary>
        /// Gets or sets the selected message encoding
        /// </summary>
        public MessageEncoding SelectedMessageEncoding
        {
            get
            {
                return this._selectedMessageEncoding;
            }

            set
            {
                if (this.SelectedItem != null && this.SelectedItem.IsSelected && this._selectedMessageEncoding != value)
                {
                    if (this.SelectedItem is EndPointDisplayItem || this.SelectedItem is UaServerDisplayItem)
                    {
                        if (this.MessageEncodingBoxFocused)
                        {
                            this.SelectedItem.IsSelected = false;
                            this.MessageEncodingBoxFocused = false;
                        }
                    }
                }
                // As with the policy, the value is stored and validation reset even when it is
                // unchanged.
                this._selectedMessageEncoding = value;
                this.CanCreateSession = ValidationStates.NotValidated;
                this.OnPropertyChanged("SelectedMessageEncoding");
            }
        }
        private MessageEncoding _selectedMessageEncoding;

        /// <summary>
        /// Gets or sets the list of user token
        /// </summary>
        public ObservableCollection<UserTokenType> ListUserIdentityType
        {
            get {
                return this._listUserIdentityType;
            }
            set {
                if (this._listUserIdentityType != value) {
                    this._listUserIdentityType = value;
                    OnPropertyChanged("ListUserIdentityType");
                }
            }
        }
        private ObservableCollection<UserTokenType> _listUserIdentityType;

        /// <summary>
        /// Gets or sets the selected user token
        /// </summary>
        public UserTokenType SelectedUserIdentityType
        {
            get {
                return this._selectedUserIdentityType;
            }
            set {
                // Switching types always clears Password. The user name is parked in
                // _lastUserName: Anonymous saves and clears it, UserName restores it, and
                // Certificate saves it but leaves it in place. Example: with UserName "op",
                // choosing Anonymous empties it and choosing UserName again brings "op" back.
                if (this._selectedUserIdentityType != value) {
                    this._selectedUserIdentityType = value;
                    this.Password = string.Empty;
                    if (this._selectedUserIdentityType == UserTokenType.Anonymous) {
                        this._lastUserName = this.UserName;
                        this.UserName = string.Empty;
                    }
                    else if (this._selectedUserIdentityType == UserTokenType.UserName) {
                        this.UserName = this._lastUserName;
                    }
                    else if (this._selectedUserIdentityType == UserTokenType.Certificate) {
                        _lastUserName = UserName;
                    }
                    // Notifications cover the dependent flags and credential fields so their
                    // validation and enabled state are re-read together.
                    this.OnPropertyChanged("SelectedUserIdentityType");
                    this.OnPropertyChanged("IsUserVisible");
                    this.OnPropertyChanged("IsUserAnonymous");
                    this.OnPropertyChanged("IsUserReadOnly");
                    this.OnPropertyChanged("UserName");
                    this.OnPropertyChanged("Password");
                    this.OnPropertyChanged("Certificate");
                    this.CanCreateSession = ValidationStates.NotValidated;
                    this.RaiseCanExecuteChangedCommand(this.OkCommand);
                    this.RaiseCanExecuteChangedCommand(this.ValidateConnectionCommand);
                }
            }
        }
        private UserTokenType _selectedUserIdentityType;

        /// <summary>
        /// Gets or sets the security modes
        /// </summary>
        public ObservableCollection<MessageSecurityMode> ListSecurityMode
        {
            get
            {
                return this._listSecurityMode;
            }
            set
            {
                if (this._listSecurityMode != value) {
                    this._listSecurityMode = value;
                    OnPropertyChanged("ListSecurityMode");
                }
            }
        }
        private ObservableCollection<MessageSecurityMode> _listSecurityMode;

        /// <summary>
        /// Gets or sets the selected security mode
        /// </summary>
        public MessageSecurityMode SelectedSecurityMode
        {
            get
            {
                // Invalid is never reported and reads as None; ListSecurityMode also omits
                // Invalid, so the view only ever sees selectable modes.
                if (this._selectedSecurityMode == MessageSecurityMode.Invalid) {
                    return MessageSecurityMode.None;
                }

                return this._selectedSecurityMode;
            }

            set
            {
                if (this.SelectedItem != null && this.SelectedItem.IsSelected && this._selectedSecurityMode != value) {
                    if (this.SelectedItem is EndPointDisplayItem || this.SelectedItem is UaServerDisplayItem) {
                        if (this.SecurityModeBoxFocused) {
                            this.SelectedItem.IsSelected = false;
                            this.SecurityModeBoxFocused = false;
                        }
                    }
                  }
                
                this._selectedSecurityMode = value;
                // Rebuilds the policy choices for the new mode: None allows only the None policy,
                // and any other mode offers every policy except None. Example: switching from None
                // to Sign replaces the single None entry with all other SecurityPolicy names. The
                // rebuild is skipped while the list is empty.
                if (this.ListSecurityPolicy.Count > 0) {
                    this.ListSecurityPolicy.Clear();
                    if (this._selectedSecurityMode == MessageSecurityMode.None) {
                       ListSecurityPolicy.Add(SecurityPolicy.None.ToString());
                    }
                    else {
                        foreach (SecurityPolicy type in Enum.GetValues(typeof(SecurityPolicy))) {
                            if (type != SecurityPolicy.None) {
                                this.ListSecurityPolicy.Add(type.ToString());
                            }
                        }
                    }
                }
                this.CanCreateSession = ValidationStates.NotValidated;
                this.OnPropertyChanged("SelectedSecurityMode");
                // The chosen policy field is not reset here; raising SelectedSecurityPolicy lets
                // the view re-read it against the new list.
                this.OnPropertyChanged("SelectedSecurityPolicy");
            }
        }

        private MessageSecurityMode _selectedSecurityMode;

        /// <summary>
        /// Gets or sets the endpoint URL
        /// </summary>
        public string Url {
            get {
                return this._url;
            }
            set {
                
                // Only a changed value does any work. With a discovered item selected and
                // ResetFieldsForManualMode set, the item is deselected and all endpoint fields
                // cleared before the typed URL is stored, so the dialog falls back to manual
                // settings.
                if (value != this._url) {
                    try {
                        if (this.SelectedItem != null && this.SelectedItem.IsSelected) {
                            if (this.SelectedItem is EndPointDisplayItem || this.SelectedItem is UaServerDisplayItem) {
                                if (ResetFieldsForManualMode)
                                {
                                    SelectedItem.IsSelected = false;
                                    this.SelectedSecurityMode = MessageSecurityMode.None;
                                    this.SelectedMessageEncoding = MessageEncoding.Binary;
                                    // UpdateEndpointFields(null) re-enters this setter with null;
                                    // since the item is already deselected, that nested call just
                                    // stores null, and the outer call then stores the typed value.
                                    UpdateEndpointFields(null);
                                    SelectedItem = null;
                                    this.SelectedEndpointDescription = null;
                                    this.ResetFieldsForManualMode = false;
                                    this.OnPropertyChanged("SelectedUserIdentityType");
                                }
                            }
                          
                        }
                        this._url = value;
                        // The scheme decides the encodings: an opc.tcp URL offers Binary only and
                        // selects it, while an http or https URL offers Binary and Xml. Any other
                        // text, or an empty list, leaves the encodings untouched.
                        if (this.ListMessageEncoding.Count > 0 && _url!= null)
                        {
                            if (_url.Contains("opc.tcp://"))
                            {
                                this.ListMessageEncoding.Clear();
                                this.ListMessageEncoding.Add(MessageEncoding.Binary);
                                this.SelectedMessageEncoding = this.ListMessageEncoding[0];
                            }
                            else if (_url.Contains("http://") || _url.Contains("https://"))
                            {
                                    // Dispatcher.Invoke runs the rebuild on the UI thread and
                                    // waits for it to finish before the selection below is read.
                                    Application.Current.Dispatcher.Invoke(new Action(() => {
                                        this.ListMessageEncoding.Clear();
                                        this.ListMessageEncoding.Add(MessageEncoding.Binary);
                                        this.ListMessageEncoding.Add(MessageEncoding.Xml);
                                    }));
                                // Keeps Binary when it was already selected; any other encoding
                                // becomes Xml. Example: coming from an opc.tcp URL, where Binary
                                // was forced, the http list keeps Binary selected.
                                if (this.SelectedMessageEncoding == this.ListMessageEncoding[0])
                                {
                                    this.SelectedMessageEncoding = this.ListMessageEncoding[0];
                                }
                                else
                                {
                                    this.SelectedMessageEncoding = this.ListMessageEncoding[1];
                                }
                            }
                        }
                        // Every URL change invalidates an earlier validation result and refreshes
                        // the commands, because Error depends on Url.
                        this.CanCreateSession = ValidationStates.NotValidated;
                        this.OnPropertyChanged("Url");
                        this.RaiseCanExecuteChangedCommand(this.OkCommand);
                        this.RaiseCanExecuteChangedCommand(this.ValidateConnectionCommand);
                    }
                    catch (Exception ex) {
                        ApplicationManagement.Log(TraceMasks.Error, "SessionConnectViewModel.Url", ex.Message, ex);
                    }
                }
            }
        }
        private string _url;
        #endregion
        #region Client property
        /// <summary>
        /// Gets or sets the Client URL for reverse connect
        /// </summary>
        public string ClientUrl {
            get {
                return this._clientUrl;
            }
            set {

                // Follows the same manual-mode reset as Url but leaves the encoding list alone;
                // the indexer checks it only while UseReverseConnect is true.
                if (value != this._clientUrl) {
                    try {
                        if (this.SelectedItem != null && this.SelectedItem.IsSelected) {
                            if (this.SelectedItem is EndPointDisplayItem || this.SelectedItem is UaServerDisplayItem) {
                                if (ResetFieldsForManualMode) {
                                    SelectedItem.IsSelected = false;
                                    this.SelectedSecurityMode = MessageSecurityMode.None;
                                    this.SelectedMessageEncoding = MessageEncoding.Binary;
                                    UpdateEndpointFields(null);
                                    SelectedItem = null;
                                    this.SelectedEndpointDescription = null;
                                    this.ResetFieldsForManualMode = false;
                                    this.OnPropertyChanged("SelectedUserIdentityType");
                                }
                            }

                        }
                        this._clientUrl = value;

                        this.CanCreateSession = ValidationStates.NotValidated;
                        this.OnPropertyChanged("ClientUrl");
                        this.RaiseCanExecuteChangedCommand(this.OkCommand);
                        this.RaiseCanExecuteChangedCommand(this.ValidateConnectionCommand);
                    }
                    catch (Exception ex) {
                        ApplicationManagement.Log(TraceMasks.Error, "SessionConnectViewModel.UseReverseConnect", ex.Message, ex);
                    }
                }
            }
        }
        private string _clientUrl;

        /// <summary>
        /// Gets or sets if we will use reverse connect or not.
        /// </summary>
        public bool UseReverseConnect {
            get {
                return this._useReverseConnect;
            }
            set {

                // Also raises ClientUrl because the indexer validates ClientUrl only in
                // reverse-connect mode and Url only outside it, so toggling changes which field
                // shows an error and what Error returns.
                if (value != this._useReverseConnect) {
                    try {
                        if (this.SelectedItem != null && this.SelectedItem.IsSelected) {
                            if (this.SelectedItem is EndPointDisplayItem || this.SelectedItem is UaServerDisplayItem) {
                                if (ResetFieldsForManualMode) {
                                    SelectedItem.IsSelected = false;
                                    this.SelectedSecurityMode = MessageSecurityMode.None;
                                    this.SelectedMessageEncoding = MessageEncoding.Binary;
                                    UpdateEndpointFields(null);
                                    SelectedItem = null;
                                    this.SelectedEndpointDescription = null;
                                    this.ResetFieldsForManualMode = false;
                                    this.OnPropertyChanged("SelectedUserIdentityType");
                                }
                            }

                        }
                        this._useReverseConnect = value;

                        this.CanCreateSession = ValidationStates.NotValidated;
                        this.OnPropertyChanged("UseReverseConnect");
                        this.OnPropertyChanged("ClientUrl");
                        this.RaiseCanExecuteChangedCommand(this.OkCommand);
                        this.RaiseCanExecuteChangedCommand(this.ValidateConnectionCommand);
                    }
                    catch (Exception ex) {
                        ApplicationManagement.Log(TraceMasks.Error, "SessionConnectViewModel.UseReverseConnect", ex.Message, ex);
                    }
                }
            }
        }
        private bool _useReverseConnect;
        #endregion
        /// <summary>
        /// Update other properties with information from the endpoint (if available).
        /// </summary>
        /// <param name="endpointDescr"></param>
        private void UpdateEndpointFields(EndpointDescriptionEx endpointDescr) {
            // Null clears every endpoint-derived field; otherwise each is copied from the
            // description, with a missing ApplicationType shown as an empty string. Url goes
            // through its setter, so validation is reset and the encoding list may be rebuilt.
            if (endpointDescr == null) {
                this.Url = null;
                this.ApplicationName = null;
                this.ApplicationType = null;
                this.ApplicationUri = null;
                this.ProductUri = null;
                this.TransportProfileUri = null;
            }
            else {
                this.Url = endpointDescr.EndpointUrl;
                this.ApplicationName = endpointDescr.ApplicationName;
                this.ApplicationType = endpointDescr.ApplicationType.HasValue ? endpointDescr.ApplicationType.Value.ToString() : string.Empty;
                this.ApplicationUri = endpointDescr.ApplicationUri;
                this.ProductUri = endpointDescr.ProductUri;
                TransportProfileUri = endpointDescr.TransportProfileUri;
                
            }
            // ServerCapabilities comes from the selected tree item rather than from the endpoint,
            // and is cleared for any item that is not a UaServerDisplayItem.
            if (this.SelectedItem is UaServerDisplayItem) {
                this.ServerCapabilities = (this.SelectedItem as UaServerDisplayItem).ServerCapabilities;
            }
            else {
                this.ServerCapabilities = null;
            }
        }

        /// <summary>
        /// Gets or sets the application name
        /// </summary>
        public string ApplicationName {
            get {
                return this._applicationName;
            }
            set {
                // These informational setters raise a notification on every assignment, changed or
                // not.
                this._applicationName = value;
                this.OnPropertyChanged("ApplicationName");
            }
        }
        private string _applicationName;

        /// <summary>
        /// Gets or sets the application type
        /// </summary>
        public string ApplicationType {
            get {
                return this._applicationType;
            }
            set {
                this._applicationType = value;
                this.OnPropertyChanged("ApplicationType");
            }
        }
        private string _applicationType;

        /// <summary>
        /// Gets or sets the application URI
        /// </summary>
        public string ApplicationUri {
            get {
                return this._applicationUri;
            }
            set {
                this._applicationUri = value;
                this.OnPropertyChanged("ApplicationUri");
            }
        }
        private string _applicationUri;

        /// <summary>
        /// Gets or sets the product URI
        /// </summary>
        public string ProductUri {
            get {
                return this._productUri;
            }
            set {
                this._productUri = value;
                this.OnPropertyChanged("ProductUri");
            }
        }
        private string _productUri;

        /// <summary>
        /// Gets or sets the transport profile URI
        /// </summary>
        public string TransportProfileUri
        {
            get
            {
                return this._transportProfileUri;
            }
            set
            {
                this._transportProfileUri = value;
                this.OnPropertyChanged("TransportProfileUri");
            }
        }

        /// <summary>
        /// Gets or sets the server capabilities
        /// </summary>
        public string ServerCapabilities {
            get {
                return this._serverCapabilities;
            }
            set {
                this._serverCapabilities = value;
                this.OnPropertyChanged("ServerCapabilities");
            }
        }
        private string _serverCapabilities;
        #region Private methods
        /// <summary>
        /// Intialize the session connect view
        /// </summary>
        private void InitializeSessionConnect() {
            try {
              // The tree roots are added in display order. References to the custom discovery,
              // reverse-connect and recently used items are kept because Save writes through them.
              this.Devices.Add(new ComputerDisplayItem {
                Name = ResSession.LocalTxt
              });

              this.Devices.Add(new ServersOnNetworkDisplayItem { Name = ResSession.ServersOnNetworkTxt });

              this.Devices.Add(new LocalNetworkDisplayItem { Name = ResSession.LocalNetworkTxt });

              _customDirectoryDisplayItem =  new CustomDiscoveryDisplayItem { Name = ResSession.CustomDirectoryTxt };
              this.Devices.Add(_customDirectoryDisplayItem);

              _reverseConnectDisplayItem = new ReverseConnectDiscoveryDisplayItem { Name = ResSession.ReverseConnectDirectoryTxt };
              this.Devices.Add(_reverseConnectDisplayItem);


              _recentlyUsedDisplayItem = new RecentlyUsedDisplayItem{ Name = ResSession.RecentlyUsedTxt };
              this.Devices.Add(_recentlyUsedDisplayItem);

              // The default name pairs the session-name text with CountSession; ExecuteOkCommand
              // advances the counter when that number stays in the accepted name.
              this.Name = $"{ResSession.SessionName} {ApplicationManagement.CountSession}";

              // Builds the option lists; an exception anywhere in this method is logged, and any
              // items after the failing step are not added.
              this.Initialize();
            }
          catch (Exception ex) {
                ApplicationManagement.Log(TraceMasks.Error, "SessionConnectViewModel", ex.Message, ex);
            }
        }

        public void AddUaServerExpanded() {
        }
        #endregion
    
        /// <summary>
        /// Initialise the class properties
        /// </summary>   
        public override void Initialize() {
            // Fills the combo-box choices from the enums: every SecurityPolicy and
            // MessageEncoding, the three supported identity types, and every security mode except
            // Invalid. The SecurityMode and Url setters narrow the policy and encoding lists
            // later.
            base.Initialize();
            this.ListSecurityPolicy = new ObservableCollection<string>();

            foreach (SecurityPolicy securityPolicy in Enum.GetValues(typeof(SecurityPolicy))) {
                this.ListSecurityPolicy.Add(securityPolicy.ToString());
            }

            this.ListMessageEncoding = new ObservableCollection<MessageEncoding>();
            foreach (MessageEncoding encoding in Enum.GetValues(typeof(MessageEncoding))) {
                this.ListMessageEncoding.Add(encoding);
            }

            this.ListUserIdentityType = new ObservableCollection<UserTokenType>() { 
              UserTokenType.Anonymous,
              UserTokenType.UserName,
              UserTokenType.Certificate,  
            };

            this.ListSecurityMode = new ObservableCollection<MessageSecurityMode>();
            foreach (MessageSecurityMode securityMode in Enum.GetValues(typeof(MessageSecurityMode))) {
                if (securityMode != MessageSecurityMode.Invalid) {
                    this.ListSecurityMode.Add(securityMode);
                }
            }
           // Credentials are reset through the fields, bypassing the setters, so no change
           // notifications or command refreshes are raised here.
           this._userName = this._lastUserName = string.Empty;
           this._password = string.Empty;

        }

        RecentlyUsedDisplayItem _recentlyUsedDisplayItem;
        ReverseConnectDiscoveryDisplayItem _reverseConnectDisplayItem;
        CustomDiscoveryDisplayItem _customDirectoryDisplayItem;
        private void Save(bool isCancel) {
            // isCancel only decides whether the recent list is written out; the discovery lists
            // are saved either way, and any failure is logged.
            try {

                this._customDirectoryDisplayItem.SaveCustomDiscovery();
                this._reverseConnectDisplayItem.SaveCustomDiscovery();
                if (this.SelectedEndpointDescription != null) {
                
                    // The selected endpoint is updated in place with the mode and policy chosen in
                    // the dialog, so the recent list records what was actually used, along with
                    // the reverse-connect flag and client URL.
                    this.SelectedEndpointDescription.SecurityMode = this.SelectedSecurityMode;
                    this.SelectedEndpointDescription.SecurityPolicy = this.SelectedSecurityPolicy;

                  this._recentlyUsedDisplayItem.AddEndPoint(this.SelectedEndpointDescription, UseReverseConnect, ClientUrl);
                }
                if (!isCancel) {
                _recentlyUsedDisplayItem.SaveEndPoints();
                }
            }
            catch (Exception ex) {
                ApplicationManagement.Log(TraceMasks.Error, "SessionConnectViewModel", ex.Message, ex);
            }
        }

        #region IDataError Members


        /// <summary>
        /// Gets the descriptions of any problems with an input parameter.  
        /// </summary>  
        public string Error {
            get {
                // Joins the messages for the active URL field, the user name and the certificate.
                // The Name and SelectedUserIdentityType checks are left out, so they never disable
                // the commands. Example: reverse connect with an empty ClientUrl and the UserName
                // type with no name yields two mandatory messages joined together.
                if (UseReverseConnect)
                {
                    return this["ClientUrl"] + this["UserName"] + this["Certificate"];
                }
                else
                {
                    return this["Url"] + this["UserName"] + this["Certificate"];
                }
            }
        }



        /// <summary>
        /// Gets the descriptions of any problems with a specific input parameter.  
        /// </summary>  
        public string this[string columnName ] {
            get {
                //ServerUrl
                if ((columnName == "Url")&&(!UseReverseConnect)) {
                    // Returns an empty string when the column passes; otherwise the first failing
                    // check wins, in order: empty, unparseable, then host or URL mismatch. The
                    // prefix tells the commands how severe it is, with mandatory and
                    // non-applicable blocking and applicable only warning.
                    if (string.IsNullOrEmpty(this.Url)) {
                        return ControlLibrary.Validation.ValidationResultPrefixes.MandatoryPrefix + ResSession.SessionEndpointUrlMandatoryMsg;
                    }
                    if (SessionDisplayItem.ParseUri(Url) == null) {
                        return ControlLibrary.Validation.ValidationResultPrefixes.InvalidNonAplicablePrefix + "Invalid Uri";
                    }
                    //SelectedItem

                    UaServerDisplayItem parentAdd = this.SelectedItem as UaServerDisplayItem;
                    // For a server added by hand under AddUaServerDisplayItem, the host of its
                    // first endpoint URL is compared with the host of its discovery URL; only
                    // hosts count, so a different port or path alone raises no warning.
                    if (parentAdd != null && parentAdd.ParentNode is AddUaServerDisplayItem && parentAdd.EndPointDisplayItems != null && parentAdd.EndPointDisplayItems.FirstOrDefault()?.EndpointDescription != null) {
                        _enteredUri = new Uri(parentAdd.EndPointDisplayItems[0].EndpointDescription.EndpointUrl);
                        _returnedUri = new Uri(parentAdd.DiscoveryUrl);
                        if (_enteredUri.Host != _returnedUri.Host) {
                            return ControlLibrary.Validation.ValidationResultPrefixes.InvalidApplicablePrefix + ResSession.DifferentUrlTxt;
                        }
                    }
                    // For a selected endpoint under such a server, the whole endpoint URL string
                    // must equal the parent's discovery URL, not just the host.
                    if (this.SelectedItem is EndPointDisplayItem) {
                        if (((EndPointDisplayItem)this.SelectedItem).Parent != null) {
                            if (this.SelectedItem.IsSelected) {
                                if (((EndPointDisplayItem)this.SelectedItem).Parent.ParentNode is AddUaServerDisplayItem) {
                                    if (((EndPointDisplayItem)this.SelectedItem).EndpointDescription.EndpointUrl != ((EndPointDisplayItem)this.SelectedItem).Parent.DiscoveryUrl) {
                                        return ControlLibrary.Validation.ValidationResultPrefixes.InvalidApplicablePrefix + ResSession.DifferentUrlTxt;
                                    }
                                }
                            }
                        }
                    }
                }
                //CLientUrl
                else if ((columnName == "ClientUrl") && (UseReverseConnect))
                {
                    if (string.IsNullOrEmpty(this.ClientUrl))
                    {
                        return ControlLibrary.Validation.ValidationResultPrefixes.MandatoryPrefix + ResSession.SessionEndpointUrlMandatoryMsg;
                    }
                    if (SessionDisplayItem.ParseUri(ClientUrl) == null)
                    {
                        return ControlLibrary.Validation.ValidationResultPrefixes.InvalidNonAplicablePrefix + "Invalid Uri";
                    }
                    //SelectedItem

                    UaServerDisplayItem parentAdd = this.SelectedItem as UaServerDisplayItem;
                    // Same host comparison as for Url; here the first element is read by index, so
                    // the list must hold at least one endpoint.
                    if (parentAdd != null && parentAdd.ParentNode is AddUaServerDisplayItem && parentAdd.EndPointDisplayItems != null)
                    {
                        if (parentAdd.EndPointDisplayItems[0].EndpointDescription != null)
                        {
                            _enteredUri = new Uri(parentAdd.EndPointDisplayItems[0].EndpointDescription.EndpointUrl);
                            _returnedUri = new Uri(parentAdd.DiscoveryUrl);
                            if (_enteredUri.Host != _returnedUri.Host)
                            {
                                return ControlLibrary.Validation.ValidationResultPrefixes.InvalidApplicablePrefix + ResSession.DifferentUrlTxt;
                            }
                        }
                    }
                    if (this.SelectedItem is EndPointDisplayItem)
                    {
                        if (((EndPointDisplayItem)this.SelectedItem).Parent != null)
                        {
                            if (this.SelectedItem.IsSelected)
                            {
                                if (((EndPointDisplayItem)this.SelectedItem).Parent.ParentNode is AddUaServerDisplayItem)
                                {
                                    if (((EndPointDisplayItem)this.SelectedItem).EndpointDescription.EndpointUrl != ((EndPointDisplayItem)this.SelectedItem).Parent.DiscoveryUrl)
                                    {
                                        return ControlLibrary.Validation.ValidationResultPrefixes.InvalidApplicablePrefix + ResSession.DifferentUrlTxt;
                                    }
                                }
                            }
                        }
                    }
                }
                //SelectedUserIdentityType
                else if (columnName == "SelectedUserIdentityType") {
                    // Warns when the selected endpoint does not list the chosen identity type
                    // among those it accepts; it is only a warning, so OK stays enabled.
                    if (this.SelectedItem is EndPointDisplayItem && this.SelectedItem.IsSelected && !((EndPointDisplayItem)this.SelectedItem).AcceptedUserIdentity.Contains(this.SelectedUserIdentityType)) {
                        return ControlLibrary.Validation.ValidationResultPrefixes.InvalidApplicablePrefix + this.SelectedUserIdentityType.ToString() + ResSession.NotSupportedTxt;
                    }
                }
                //UserName
                else if (columnName == "UserName") {
                    if (string.IsNullOrEmpty(this.UserName) && (this.SelectedUserIdentityType == UserTokenType.UserName)) {
                        return ControlLibrary.Validation.ValidationResultPrefixes.MandatoryPrefix + ResSession.SessionUserNameMandatoryMsg;
                    }
                }
                //Certificate
                else if (columnName == "Certificate") {
                    if (string.IsNullOrEmpty(this.Certificate) && (this.SelectedUserIdentityType == UserTokenType.Certificate)) {
                        return ControlLibrary.Validation.ValidationResultPrefixes.MandatoryPrefix + ResSession.SessionCertificateMandatoryMsg;
                    }
                }
                //Name
                else if ((columnName == "Name") && ApplicationManagement.Application.CurrentSessions.FirstOrDefault(t => this.Name.Equals(t.SessionName)) != null) {
                    // Reached when Name equals an open session's name exactly, since string.Equals
                    // is case-sensitive; Error does not include Name, so this message never
                    // disables the commands.
                    return ControlLibrary.Validation.ValidationResultPrefixes.InvalidApplicablePrefix + "The Session Name already exists.";
                }

                return string.Empty;
            }
        }


        #endregion
    }
}
