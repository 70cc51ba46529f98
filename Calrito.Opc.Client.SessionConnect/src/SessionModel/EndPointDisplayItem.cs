using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Microsoft.Practices.Prism.Commands;
using Opc.Ua;
using Calrito.Opc.Client.Model.Interfaces;
using Calrito.Opc.Ua.Client;

namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    /// <summary>
    /// EndPoint.
    /// </summary>
    [DataContract]
    public class EndPointDisplayItem : SessionConnectDisplayItem
    {
        /// <summary>
        /// The endpoint description.
        /// </summary>
        private EndpointDescriptionEx _endpointDescription;

        /// <summary>
        /// The endpoint
        /// </summary>
        private EndPoint _endPoint;

        /// <summary>
        /// The parent
        /// </summary>
        [IgnoreDataMember]
        private UaServerDisplayItem _parent;

        /// <summary>
        /// The recently used parent
        /// </summary>
        [IgnoreDataMember]
        private RecentlyUsedDisplayItem _recentlyUsedParent;

        /// <summary>
        /// The parent is recently used.
        /// </summary>
        private bool _parentIsRecentlyUsed;

        /// <summary>
        /// The accepted user identity.
        /// </summary>
        private List<UserTokenType> _acceptedUserIdentity;

        /// <summary>
        /// use reverseconnect.
        /// </summary>
        private bool _useReverseConnect;

        /// <summary>
        /// endpoint to connect.
        /// </summary>
        private string _reverseConnectClientEndpoint;

        /// <summary>
        /// Initializes a new instance of the <see cref="EndPointDisplayItem"/> class.
        /// </summary>
        public EndPointDisplayItem()
        {
            // Starts with no accepted token types; deserialization or the AcceptedUserIdentity
            // setter fill it later.
            this.RemoveCommand = new DelegateCommand<object>(this.ExecuteRemoveCommand, this.CanExecuteRemoveCommand);
            this._acceptedUserIdentity = new List<UserTokenType>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EndPointDisplayItem" /> class.
        /// </summary>
        /// <param name="endpointDescription">The endpoint.</param>
        public EndPointDisplayItem(EndpointDescriptionEx endpointDescription)
        {
            if (endpointDescription != null)
            {
                this._endpointDescription = endpointDescription;
                if (this._endpointDescription.EndpointUrl != null && this._endpointDescription.SecurityPolicy != null)
                { 
                    // Display name is built from the URL part before the first '/', the security
                    // mode and the last segment of the policy URI, for example "opc.tcp:" + " -
                    // SignAndEncrypt - Basic256Sha256".
                    this.Name = this._endpointDescription.EndpointUrl.Split(new char[] { '/' }).First() + " - " + this._endpointDescription.SecurityMode + " - " + this._endpointDescription.SecurityPolicy.Split(new char[] { '/' }).Last();
                }
                if (_endpointDescription.UserIdentityTokens != null)
                {
                    this._acceptedUserIdentity = this._endpointDescription.UserIdentityTokens.Select(t => t.TokenType).ToList();
                }
                else
                {
                    // When the server lists no identity tokens, anonymous, user name and
                    // certificate logins are all offered.
                    this._acceptedUserIdentity = new List<UserTokenType>() { UserTokenType.Anonymous, UserTokenType.UserName, UserTokenType.Certificate };
                }
            }

            this.RemoveCommand = new DelegateCommand<object>(this.ExecuteRemoveCommand, this.CanExecuteRemoveCommand);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EndPointDisplayItem" /> class.
        /// </summary>
        /// <param name="endpointDescription">The endpoint.</param>
        /// <param name="parent">The Parent.</param>
        public EndPointDisplayItem(EndpointDescriptionEx endpointDescription, UaServerDisplayItem parent)
            :this (endpointDescription)
        {
            // The parent is kept only when a description was given, matching the base constructor,
            // which does nothing with a null description.
            if (endpointDescription != null)
            {
                this._parent = parent;
            }
        }

        /// <summary>
        /// Gets or sets the remove command.
        /// </summary>
        /// <value>The remove command.</value>
        [XmlIgnore]
        [IgnoreDataMember]
        public DelegateCommand<object> RemoveCommand { get; set; }

        /// <summary>
        /// Executes the Remove command.
        /// </summary>
        /// <param name="argument">The argument.</param>
        private void ExecuteRemoveCommand(object argument)
        {
            // Only valid for items under a recently used list; RecentlyUsedParent must be set before
            // this command runs.
            this.RecentlyUsedParent.Remove(this);
        }

        /// <summary>
        /// Determines whether this instance can execute Remove command the specified argument.
        /// </summary>
        /// <param name="argument">The argument.</param>
        /// <returns>
        ///     <c>true</c> if this instance can execute the specified argument; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteRemoveCommand(object argument)
        {
            return true;
        }


        /// <summary>
        /// Gets or sets the endpoint description.
        /// </summary>
        /// <value>The endpoint description.</value>
        [DataMember]
        public EndpointDescriptionEx EndpointDescription
        {
            get
            {
                return this._endpointDescription;
            }

            set
            {
                if (this._endpointDescription != value)
                {
                    this._endpointDescription = value;
                    this.OnPropertyChanged("EndpointDescription");
                }
            }
        }

        /// <summary>
        /// Gets or sets the endpoint.
        /// </summary>
        /// <value>The endpoint.</value>
        [DataMember]
        public EndPoint EndPoint
        {
            get
            {
                return this._endPoint;
            }

            set
            {
                if (this._endPoint != value)
                {
                    this._endPoint = value;
                    this.OnPropertyChanged("EndPoint");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Parent.
        /// </summary>
        /// <value>The Parent.</value>
        [IgnoreDataMember]
        public UaServerDisplayItem Parent
        {
            get
            {
                return this._parent;
            }

            set
            {
                if (this._parent != value)
                {
                    this._parent = value;
                    this.OnPropertyChanged("Parent");
                }
            }
        }

        /// <summary>
        /// Gets or sets the recently Parent.
        /// </summary>
        /// <value>The recently Parent.</value>
        [IgnoreDataMember]
        public RecentlyUsedDisplayItem RecentlyUsedParent
        {
            get
            {
                return this._recentlyUsedParent;
            }

            set
            {
                if (this._recentlyUsedParent != value)
                {
                    this._recentlyUsedParent = value;
                    this.OnPropertyChanged("RecentlyUsedParent");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [parent is recently used].
        /// </summary>
        /// <value><c>true</c> if [parent is recently used]; otherwise, <c>false</c>.</value>
        public bool ParentIsRecentlyUsed
        {
            get
            {
                return this._parentIsRecentlyUsed;
            }

            set
            {
                if (this._parentIsRecentlyUsed != value)
                {
                    this._parentIsRecentlyUsed = value;
                    this.OnPropertyChanged("ParentIsRecentlyUsed");
                }
            }
        }

        /// <summary>
        /// Gets the validation message.
        /// </summary>
        public string ValidationMessage
        {
            get
            {
                if (this._endpointDescription != null)
                {
                    // Reports the description's own error text, or null when there is no
                    // description.
                    return this._endpointDescription.Error;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the accepted user identity.
        /// </summary>
        /// <value>The accepted user identity.</value>
        [DataMember]
        public List<UserTokenType> AcceptedUserIdentity
        {
            get
            {
                return this._acceptedUserIdentity;
            }

            set
            {
                this._acceptedUserIdentity = value;
            }
        }

        [DataMember]
        public bool UseReverseConnect
        {
            get { return _useReverseConnect; }
            set
            {
                _useReverseConnect = value;
                OnPropertyChanged("UseReverseConnect");
            }
        }

        [DataMember]
        public string ReverseConnectClientEndpoint
        {
            get { return _reverseConnectClientEndpoint; }
            set
            {
                _reverseConnectClientEndpoint = value;
                OnPropertyChanged("ReverseConnectClientEndpoint");
            }
        }

        /// <summary>
        /// Sets the values on deserializing.
        /// </summary>
        /// <param name="context">The context.</param>
        [OnDeserializing]
        void SetValuesOnDeserializing(StreamingContext context)
        {
            // Data contract deserialization skips constructors, so the command would be null
            // without being rebuilt here.
            this.RemoveCommand = new DelegateCommand<object>(this.ExecuteRemoveCommand, this.CanExecuteRemoveCommand);
        }
    }
}
