/*
 * Tree node that searches the network for OPC UA servers each time it is expanded. The discovery
 * call runs in a BackgroundWorker's DoWork and leaves its result in _serversOnNetwork;
 * RunWorkerCompleted then reads that field and rebuilds ServesOnNetwork with one
 * UaServerDisplayItem per server found. Each server node gets a name made from its discovery URL,
 * a capabilities string and one empty endpoint child. The rebrowse command clears the list and
 * starts the same search again.
 */
namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    #region NameSpaces

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using Microsoft.Practices.Prism.Commands;
    using Model;
    using Model.Project;
    using global::Opc.Ua;
    using Resources;

    #region Using Directives

    using Calrito.Opc.Client.Interfaces.Services;
    using Calrito.Opc.Client.Services;
    #endregion

    #endregion

    /// <summary>
    ///     DisplayItem for the servers on the network
    /// </summary>
    internal class ServersOnNetworkDisplayItem : SessionConnectDisplayItem
    {
        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        public ServersOnNetworkDisplayItem()
        {
            // init background worker
            _backgroundWorker = new BackgroundWorker();
            // DoWork performs the discovery call, and RunWorkerCompleted turns the stored result
            // into child items.
            _backgroundWorker.DoWork += worker_DoWork;
            _backgroundWorker.RunWorkerCompleted += worker_RunWorkerCompleted;

            ServesOnNetwork = new ObservableCollection<UaServerDisplayItem>();
            // Until the first search finishes, the list shows one "searching" entry marked
            // IsProcessing, so the base IsExpanded setter keeps that entry collapsed.
            ServesOnNetwork.Add(new UaServerDisplayItem { Name = _searchingTxt, IsProcessing = true });

            RebrowseCommand = new DelegateCommand<object>(ExecuteRebrowseCommand, CanExecuteRebrowseCommand);
        }

        #endregion

        #region Public Members

        #region Properties

        /// <summary>
        ///     Gets the endpoints on the network display items
        /// </summary>
        public ObservableCollection<UaServerDisplayItem> ServesOnNetwork { get; set; }

        #endregion

        #region Commands

        #region RebrowseCommand

        /// <summary>
        ///     Gets the rebrowse command
        /// </summary>
        public DelegateCommand<object> RebrowseCommand { get; private set; }

        /// <summary>
        /// Clearing removes the old results at once; the explicit ExpandNode call starts a new
        /// search even when the node is already expanded and the setter would not call it.
        /// </summary>
        private void ExecuteRebrowseCommand(object argument)
        {
            IsExpanded = true;
            ServesOnNetwork.Clear();
            ExpandNode();
        }

        private bool CanExecuteRebrowseCommand(object argument)
        {
            return true;
        }

        #endregion

        #endregion

        #endregion

        #region  members

        /// <summary>
        /// Created on first use in ExpandNode.
        /// </summary>
        private IBusyCursorService _busyCursorService;
        private readonly BackgroundWorker _backgroundWorker;
        private IList<ServerOnNetwork> _serversOnNetwork;
        private string _searchingTxt = ResSession.SearchingTxt;
        #region Override
        /// <summary>
        ///     Is executed when the node is expanded/collapsed.
        /// </summary>
        protected override void ExpandNode()
        {
            try
            {
                base.ExpandNode();


                if (_busyCursorService == null)
                    _busyCursorService = new BusyCursorService();

                // Busy state is set on every expand and collapse, even when no search is started.
                _busyCursorService.SetBusyState();

                // IsBusy prevents a second concurrent search; a rebrowse issued while one is
                // running only clears the list and waits for the running search's result.
                if (IsExpanded && _backgroundWorker.IsBusy == false)
                    _backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ComputerDisplayItem", ex.Message, ex);
            }
        }
        #endregion

        #region Event Handler
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // A failed or empty discovery leaves the list empty, with no "searching" entry.
                ServesOnNetwork.Clear();
                if (_serversOnNetwork == null)
                    return;
                foreach (var serverOnNetwork in _serversOnNetwork)
                {
                    var uaServer = new UaServerDisplayItem(serverOnNetwork);
                    try
                    {
                        var uri = new Uri(serverOnNetwork.DiscoveryUrl);
                        var name = uri.Host.ToLower().Replace(".local.", "");
                        uaServer.Name = string.Format("{0}: {1}", name, serverOnNetwork.DiscoveryUrl);
                    }
                    catch
                    {
                        // Used when the URL cannot be parsed as an absolute Uri, so the entry
                        // still gets a readable name.
                        uaServer.Name = string.Format("{0} {1}", ResSession.ServerURL, serverOnNetwork.DiscoveryUrl);
                    }

                    uaServer.DiscoveryUrl = serverOnNetwork.DiscoveryUrl;
                    // Capabilities are joined with ", ", e.g. DA and HD become "DA, HD".
                    uaServer.ServerCapabilities = string.Join(", ", serverOnNetwork.ServerCapabilities);

                    uaServer.IsVisibleRemove = false;
                    uaServer.ParentNode = this;
                    // One empty endpoint child per server; UaServerDisplayItem.ExpandNode clears
                    // it and fills in the real endpoints when that server node is expanded.
                    var endPointDisplayItem = new EndPointDisplayItem();
                    uaServer.EndPointDisplayItems.Add(endPointDisplayItem);
                    endPointDisplayItem.Parent = uaServer;
                    ServesOnNetwork.Add(uaServer);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Exception", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                // Runs on the worker thread; the result is only read after the worker completes.
                _serversOnNetwork = ApplicationManagement.Application.DiscoverServersOnNetwork(null);

            }
            catch (Exception ex)
            {
                // Resetting to null makes the completion handler show an empty list instead of an
                // earlier search's result.
                _serversOnNetwork = null;
                ApplicationManagement.Log(TraceMasks.Error, "ComputerDisplayItem", ex.Message, ex);
            }
        }
        #endregion
        #endregion
    }
}
