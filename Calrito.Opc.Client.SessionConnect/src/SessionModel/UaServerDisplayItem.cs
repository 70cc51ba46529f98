/*
 * Tree node for one OPC UA server whose endpoints are fetched when it is expanded. ExpandNode
 * replaces the children with a "searching" entry and starts a BackgroundWorker whose DoWork calls
 * GetEndpoints, using the server-name overload when UseReverseConnect is set, and stores the
 * result in _endPoints. RunWorkerCompleted rebuilds EndPointDisplayItems from that field, selects
 * the node and raises ItemExpand. The constructors fill the node from a network discovery result,
 * from an application description with its discovery URL, or from an endpoint description. The
 * remove command takes the node out of the server list of its parent custom-server item.
 */
namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    #region NameSpaces

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using Microsoft.Practices.Prism.Commands;
    using Model;
    using Model.Project;
    using Opc.Ua.Client;
    using UIModel.MVVM;
    using OpcUaClient = Opc.Ua.Client;
    using Resources;

    #region Using Directives
    using global::Opc.Ua;
    #endregion

    #endregion

    /// <summary>
    ///     DisplayItem for an OPC UA server
    /// </summary>
    public class UaServerDisplayItem : SessionConnectDisplayItem
    {
        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        public UaServerDisplayItem()
        {
            // Every constructor chains here, so the collection, worker and commands always exist.
            EndPointDisplayItems = new ObservableCollection<EndPointDisplayItem>();

            // init background worker
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += worker_DoWork;
            _backgroundWorker.RunWorkerCompleted += worker_RunWorkerCompleted;

            RebrowseCommand = new DelegateCommand<object>(ExecuteRebrowseCommand, CanExecuteRebrowseCommand);
            RemoveCommand = new DelegateCommand<object>(ExecuteRemoveCommand, CanExecuteRemoveCommand);
        }

        /// <summary>
        ///     Constructs an instance for a server found on the network.
        /// </summary>
        public UaServerDisplayItem(ServerOnNetwork serverOnNetwork)
            : this()
        {
            _serverOnNetwork = serverOnNetwork;
        }

        /// <summary>
        ///     Constructs an instance from an application description and its discovery url.
        /// </summary>
        public UaServerDisplayItem(ApplicationDescription applicationDescription, string discoveryUrl)
            : this()
        {
            // Goes through the trimming DiscoveryUrl setter before being parsed.
            DiscoveryUrl = discoveryUrl;
            var uri = SessionDisplayItem.ParseUri(discoveryUrl);
            // Marked IsProcessing, so the base IsExpanded setter keeps this placeholder endpoint
            // collapsed.
            EndPointDisplayItems.Add(new EndPointDisplayItem { Name = _searchingTxt, IsProcessing = true });

            if (applicationDescription != null)
            {
                _applicationDescription = applicationDescription;
                // A name is set only when both the application name and the parsed URI exist, e.g.
                // "MyServer (opc.tcp:4840)"; otherwise Name stays null.
                if (_applicationDescription.ApplicationName != null && uri != null)
                    Name = string.Format("{0} ({1}:{2})", _applicationDescription.ApplicationName, uri.Scheme,
                        uri.Port);
            }
        }

        public UaServerDisplayItem(EndpointDescriptionEx endpointDescription)
            : this()
        {
            if (endpointDescription != null)
            {
                _endpointDescription = endpointDescription;
                if (_endpointDescription.ApplicationName != null)
                    Name = _endpointDescription.ApplicationName;
            }
        }

        #endregion

        #region Public Members

        #region Commands

        #region RebrowseCommand

        public DelegateCommand<object> RebrowseCommand { get; private set; }

        private void ExecuteRebrowseCommand(object argument)
        {
            // The flag is true only during this synchronous call; the endpoint fetch itself runs
            // later on the worker and sees it as false again.
            _rebrowseExecuted = true;
            IsExpanded = true;
            ExpandNode();
            _rebrowseExecuted = false;
        }

        /// <summary>
        /// Read-only in effect: the setter discards any assigned value.
        /// </summary>
        public bool RebrowseExecuted
        {
            get => _rebrowseExecuted;
            set
            {
            }
        }

        private bool CanExecuteRebrowseCommand(object argument)
        {
            return true;
        }

        #endregion

        #region RemoveCommand

        public DelegateCommand<object> RemoveCommand { get; private set; }

        private void ExecuteRemoveCommand(object argument)
        {
            try
            {
                // The parent may be either kind of custom-server item, so both casts are tried,
                // and the node is removed only from a list that actually contains it.
                if (ParentNode != null)
                {
                    var customServerDisplayItem = ParentNode as AddUaServerDisplayItem;
                    if (customServerDisplayItem != null && customServerDisplayItem.UaServerDisplayItems.Contains(this))
                        customServerDisplayItem.UaServerDisplayItems.Remove(this);

                    var customReverseServerDisplayItem = ParentNode as AddUaReverseServerDisplayItem;
                    if (customReverseServerDisplayItem != null &&
                        customReverseServerDisplayItem.UaServerDisplayItems.Contains(this))
                        customReverseServerDisplayItem.UaServerDisplayItems.Remove(this);
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "UaServerDisplayItem", ex.Message, ex);
            }
        }

        private bool CanExecuteRemoveCommand(object argument)
        {
            return true;
        }

        #endregion

        #endregion

        /// <summary>
        /// Raised after a fetch that returned a list, once the endpoints are shown and the node is
        /// selected.
        /// </summary>
        public event EventHandler ItemExpand;

        #region Properties

        /// <summary>
        ///     Gets the endpoints on the network display items
        /// </summary>
        public ObservableCollection<EndPointDisplayItem> EndPointDisplayItems { get; set; }

        /// <summary>
        ///     Gets/sets the applicationDescription
        /// </summary>
        public ApplicationDescription ApplicationDescription
        {
            get => _applicationDescription;
            set
            {
                if (_applicationDescription != value)
                {
                    _applicationDescription = value;
                    OnPropertyChanged("ApplicationDescription");
                }
            }
        }

        public EndpointDescriptionEx EndpointDescription
        {
            get => _endpointDescription;
            set
            {
                if (_endpointDescription != value)
                {
                    _endpointDescription = value;
                    OnPropertyChanged("EndpointDescription");
                }
            }
        }


        public SessionConnectDisplayItem ParentNode
        {
            get => _parentNode;
            set
            {
                if (_parentNode != value)
                {
                    _parentNode = value;
                    OnPropertyChanged("ParentNode");
                }
            }
        }

        public string ServerCapabilities { get; set; }

        public bool UseReverseConnect { get; set; }

        #endregion

        /// <summary>
        /// Raises ItemExpand with empty arguments when anyone has subscribed.
        /// </summary>
        private void RaiseIsExpandedChanged()
        {
            if (ItemExpand != null)
                ItemExpand.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Private / Internal Members

        #region fields for discovery
        private bool _rebrowseExecuted;
        private readonly BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Written by worker_DoWork on the worker thread and read by worker_RunWorkerCompleted
        /// after it finishes.
        /// </summary>
        private IList<EndpointDescriptionEx> _endPoints;
        private ServerOnNetwork _serverOnNetwork;
        private ApplicationDescription _applicationDescription;
        private EndpointDescriptionEx _endpointDescription;
        private SessionConnectDisplayItem _parentNode;

        private string _searchingTxt = ResSession.SearchingTxt;
        #endregion

        #region Override

        /// <summary>
        ///     Is executed when the node is expanded/collapsed.
        /// </summary>
        protected override void ExpandNode()
        {
            base.ExpandNode();
            // A fetch is started only on expand and only when none is running; collapsing leaves
            // the current children in place.
            if (IsExpanded && _backgroundWorker != null && _backgroundWorker.IsBusy == false)
            {
                EndPointDisplayItems.Clear();
                EndPointDisplayItems.Add(new EndPointDisplayItem { Name = ResSession.SearchingTxt });
                _backgroundWorker.RunWorkerAsync();
            }
        }

        #endregion

        #region Event Handler

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (UseReverseConnect)
                {
                    // A server name is passed only when Name holds a real name rather than the URL
                    // or one of the default add-server texts; otherwise null is passed.
                    string serverName = null;
                    if (Name != DiscoveryUrl && Name != ResSession.AddUaServerTxt && Name != AddUaReverseServerDisplayItem.DefaultName)
                        serverName = Name;

                    // A missing name falls back to the discovery URL.
                    if (Name == null)
                    {
                        Name = DiscoveryUrl;
                    }


                    _endPoints =
                        ApplicationManagement.Application.GetEndpoints(DiscoveryUrl, serverName, 60000);
                }
                else
                {
                    // The plain overload is used for normal (non-reverse) connections.
                    _endPoints = ApplicationManagement.Application.GetEndpoints(DiscoveryUrl);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at Information level, and _endPoints is not changed here.
                ApplicationManagement.Log(TraceMasks.Information, "UaServerDisplayItem worker", ex.Message, ex);
            }
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Removes the "searching" entry whether or not endpoints arrived.
                EndPointDisplayItems.Clear();

                if (_endPoints != null)
                {
                    foreach (var endpointDescription in _endPoints)
                    {
                        // Name is overwritten for each endpoint, so it ends as the ApplicationUri
                        // of the last one; an empty list leaves Name unchanged.
                        Name = endpointDescription.ApplicationUri;
                        var endpointDisplayItem = new EndPointDisplayItem(endpointDescription);
                        endpointDisplayItem.EndPoint = GetEndPointType(endpointDescription);
                        endpointDisplayItem.Parent = this;
                        endpointDisplayItem.UseReverseConnect = UseReverseConnect;
                        if (UseReverseConnect)
                        {
                            // For reverse connect, each endpoint remembers the URL this node was
                            // discovered through.
                            endpointDisplayItem.ReverseConnectClientEndpoint = DiscoveryUrl;
                        }
                        EndPointDisplayItems.Add(endpointDisplayItem);
                    }

                    // Any non-null result, even an empty list, selects the node and raises
                    // ItemExpand; a null result does neither.
                    IsSelected = true;
                    RaiseIsExpandedChanged();
                }
            }
            catch (Exception ex)
            {
                // Errors while building the list are shown to the user in a message box.
                MessageBox.Show(ex.Message, "Exception", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        #endregion

        #endregion
    }
}
