namespace Calrito.Opc.Client.Model.Project
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using global::Opc.Ua;
    using Calrito.Opc.Client.ControlLibrary.Validation;
    using Calrito.Opc.Client.Model.Resources;
    using Calrito.Opc.Ua.Client;

    /// <summary>
    /// Wrapper class for a session: its subscriptions, its user, and the trees browsed through it.
    /// </summary>
    public class SessionDisplayItem : ProjectItemDisplayItem, IDataErrorInfo
    {
        private string _userName;
        private string _password;
        private string _certificate;
        private UserTokenType _selectedUserIdentityType;
        private ObservableCollection<ReferenceDescriptionDisplayItem> _browseNodes;
        private ObservableCollection<ReferenceDescriptionDisplayItem> _addressSpaceNodes;
        private string _searchNodeId;
        private bool _sessionNeedsRebrowse = true;

        public SessionDisplayItem(ClientSession session)
            : base(session)
        {
            Subscriptions = new ObservableCollection<SubscriptionDisplayItem>();

            // The user shown is the session's own, until the user is set here.
            UserIdentity identity = session.UserIdentity;
            if (identity != null)
            {
                _selectedUserIdentityType = identity.TokenType;
                _userName = (identity.GetIdentityToken() as UserNameIdentityToken)?.UserName;
            }

            session.StateChanged += Session_StateChanged;
            UpdateOnStateChanged();
        }

        #region Properties

        public ClientSession Session
        {
            get { return (ClientSession)_baseStateManagement; }
        }

        public ObservableCollection<SubscriptionDisplayItem> Subscriptions { get; private set; }

        public override string Name
        {
            get { return Session.SessionName; }
            set
            {
                if (Session.SessionName != value)
                {
                    Session.SessionName = value;
                    SetSessionIsModified(this);
                    OnPropertyChanged("Name");
                }
            }
        }

        public string Url
        {
            get { return Session.Url; }
        }

        /// <summary>
        /// The name of the server application the session was made for.
        /// </summary>
        public string ApplicationName { get; set; }

        public uint Timeout
        {
            get { return Session.Timeout; }
        }

        public bool CheckDomain
        {
            get { return Session.CheckDomain; }
        }

        public MessageSecurityMode SelectedSecurityMode
        {
            get { return Session.SecurityMode; }
        }

        public SecurityPolicy SelectedSecurityPolicy
        {
            get { return Session.SecurityPolicy; }
        }

        public MessageEncoding SelectedMessageEncoding
        {
            get { return Session.Encoding; }
        }

        public UserTokenType SelectedUserIdentityType
        {
            get { return _selectedUserIdentityType; }
            set
            {
                _selectedUserIdentityType = value;
                UpdateUserIdentity();
                OnPropertyChanged("SelectedUserIdentityType");
                OnPropertyChanged("IsUserAnonymous");
            }
        }

        public bool IsUserAnonymous
        {
            get { return _selectedUserIdentityType == UserTokenType.Anonymous; }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                UpdateUserIdentity();
                OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// The password of the user; it is never saved with the project.
        /// </summary>
        public string Password
        {
            set
            {
                _password = value;
                UpdateUserIdentity();
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// The path of the user's certificate file.
        /// </summary>
        public string Certificate
        {
            get { return _certificate; }
            set
            {
                _certificate = value;
                OnPropertyChanged("Certificate");
            }
        }

        public bool IsSessionConnected
        {
            get
            {
                var state = Session.CurrentState;
                return state == State.Connected || state == State.ConnectedKeepSubscriptions || state == State.Operational;
            }
        }

        /// <summary>
        /// The tree of the configuration browse view: the root folder and what was browsed below it.
        /// </summary>
        public ObservableCollection<ReferenceDescriptionDisplayItem> BrowseNodes
        {
            get { return _browseNodes; }
            set
            {
                _browseNodes = value;
                OnPropertyChanged("BrowseNodes");
            }
        }

        /// <summary>
        /// The tree of the address space and node id picker views.
        /// </summary>
        public ObservableCollection<ReferenceDescriptionDisplayItem> AddressSpaceNodes
        {
            get { return _addressSpaceNodes; }
            set
            {
                _addressSpaceNodes = value;
                OnPropertyChanged("AddressSpaceNodes");
            }
        }

        /// <summary>
        /// The browse tree shows the references between the nodes.
        /// </summary>
        public bool ShowReferencesActive { get; set; }

        /// <summary>
        /// The node id last searched for in the browse tree.
        /// </summary>
        public string SearchNodeId
        {
            get { return _searchNodeId; }
            set
            {
                _searchNodeId = value;
                OnPropertyChanged("SearchNodeId");
            }
        }

        /// <summary>
        /// The browse tree was built before the session was last disconnected, or not at all.
        /// </summary>
        public bool SessionNeedsRebrowse
        {
            get { return _sessionNeedsRebrowse; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Marks the project modified: the item changed is this session or one of its items.
        /// </summary>
        public void SetSessionIsModified(object changedItem)
        {
            ProjectStructure.SetModified();
        }

        /// <summary>
        /// Builds the browse tree anew from the root folder, and opens the root.
        /// </summary>
        public void BrowseRoot()
        {
            var rootReference = new ReferenceDescription
            {
                NodeId = new ExpandedNodeId(ObjectIds.RootFolder),
                DisplayName = new LocalizedText("Root"),
                BrowseName = new QualifiedName("Root"),
                NodeClass = NodeClass.Object,
                IsForward = true
            };
            var root = new ReferenceDescriptionDisplayItem(null, new ReferenceDescriptionEx(rootReference), this, true) { ShowReferences = ShowReferencesActive };
            BrowseNodes = new ObservableCollection<ReferenceDescriptionDisplayItem> { root };
            _sessionNeedsRebrowse = false;
            root.IsExpanded = true;
        }

        public void Rebrowse()
        {
            BrowseRoot();
        }

        /// <summary>
        /// Returns the URL as a Uri, or null when it is not a valid absolute URL.
        /// </summary>
        public static Uri ParseUri(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri : null;
        }

        private void UpdateUserIdentity()
        {
            if (_selectedUserIdentityType == UserTokenType.UserName && !string.IsNullOrEmpty(_userName) && _password != null)
            {
                Session.UserIdentity = new UserIdentity(_userName, _password);
            }
            else if (_selectedUserIdentityType == UserTokenType.Anonymous)
            {
                Session.UserIdentity = new UserIdentity();
            }
        }

        private void Session_StateChanged(object sender, EventArgs e)
        {
            if (Session.CurrentState == State.Disconnected)
            {
                _sessionNeedsRebrowse = true;
            }

            UpdateOnStateChanged();
            OnPropertyChanged("IsSessionConnected");
        }

        #endregion

        #region IDataErrorInfo Members

        public string Error
        {
            get { return this["Url"] + this["UserName"] + this["Password"] + this["Certificate"]; }
        }

        /// <summary>
        /// What the session misses to connect: the URL, and the user name and password or the
        /// certificate of its kind of user.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Url" && string.IsNullOrEmpty(Url))
                {
                    return ValidationResultPrefixes.MandatoryPrefix + ResModel.SessionEndpointUrlMandatoryMsg;
                }
                if (_selectedUserIdentityType == UserTokenType.UserName)
                {
                    if (columnName == "UserName" && string.IsNullOrEmpty(_userName))
                    {
                        return ValidationResultPrefixes.MandatoryPrefix + ResModel.SessionUserNameMandatoryMsg;
                    }
                    if (columnName == "Password" && string.IsNullOrEmpty(_password))
                    {
                        return ValidationResultPrefixes.MandatoryPrefix + ResModel.SessionPasswordMandatoryMsg;
                    }
                }
                if (_selectedUserIdentityType == UserTokenType.Certificate && columnName == "Certificate" && string.IsNullOrEmpty(_certificate))
                {
                    return ValidationResultPrefixes.MandatoryPrefix + ResModel.SessionCertificateMandatoryMsg;
                }

                return string.Empty;
            }
        }

        #endregion
    }
}
