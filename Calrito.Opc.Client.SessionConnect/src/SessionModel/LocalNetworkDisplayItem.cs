using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Calrito.Opc.Client.Interfaces.Services;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Services;
using Calrito.Opc.Client.SessionConnect.Resources;

namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    /// <summary>
    /// LocalNetwork.
    /// </summary>
    public class LocalNetworkDisplayItem : SessionConnectDisplayItem
    {
        /// <summary>
        /// The busy cursor service.
        /// </summary>
        private IBusyCursorService _busyCursorService;

        /// <summary>
        /// The background worker.
        /// </summary>
        private readonly BackgroundWorker _backgroundWorker;

        /// <summary>
        /// Gets or sets the NetworkDomainDisplayItems.
        /// </summary>
        private ObservableCollection<NetworkDomainDisplayItem> _networkDomainDisplayItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalNetworkDisplayItem"/> class.
        /// </summary>
        public LocalNetworkDisplayItem()
        {

            // The placeholder in NetworkDomainDisplayItems is shown until the first browse
            // completes and replaces it.
            this._backgroundWorker = new BackgroundWorker();
            this._backgroundWorker.DoWork += this.worker_DoWork;
            this._backgroundWorker.RunWorkerCompleted += this.worker_RunWorkerCompleted;

            this.Networks = new ObservableCollection<NetworkDisplayItem>();
            this.Networks.Add(new NetworkDisplayItem
            {
                Name = ResSession.SearchingTxt,
                IsProcessing = true
            });

            this.RebrowseCommand = new DelegateCommand<object>(this.ExecuteRebrowseCommand, this.CanExecuteRebrowseCommand);

            this.NetworkDomainDisplayItems = new ObservableCollection<NetworkDomainDisplayItem>();
            this.NetworkDomainDisplayItems.Add(new NetworkDomainDisplayItem(ResSession.SearchingTxt, false)
            {
                IsProcessing = true
            });
        }

        /// <summary>
        /// Gets the rebrowse command.
        /// </summary>
        /// <value>The rebrowse command.</value>
        public DelegateCommand<object> RebrowseCommand { get; private set; }

        /// <summary>
        /// Executes the rebrowse command.
        /// </summary>
        /// <param name="argument">The argument.</param>
        private void ExecuteRebrowseCommand(object argument)
        {
            this.IsExpanded = true;
            // Clearing drops the count below two so DoWork enumerates again; otherwise a loaded
            // list is kept.
            this.Networks.Clear();
            this.ExpandNode();
        }

        /// <summary>
        /// Determines whether this instance can execute Rebrowse command the specified argument.
        /// </summary>
        /// <param name="argument">The argument.</param>
        /// <returns>
        ///     <c>true</c> if this instance can execute the specified argument; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteRebrowseCommand(object argument)
        {
            return true;
        }

        /// <summary>
        /// Gets or sets the networks display items.
        /// </summary>
        /// <value>The networks display items.</value>
        public ObservableCollection<NetworkDisplayItem> Networks { get; set; }

        /// <summary>
        /// Gets or sets the network domain display items.
        /// </summary>
        public ObservableCollection<NetworkDomainDisplayItem> NetworkDomainDisplayItems
        {
            get
            {
                return this._networkDomainDisplayItems;
            }

            set
            {
                if (this._networkDomainDisplayItems != value)
                {
                    this._networkDomainDisplayItems = value;
                    this.OnPropertyChanged("NetworkDomainDisplayItems");
                }
            }
        }

        /// <summary>
        /// Called when the tree view item get expanded.
        /// This method search the computers on Network.
        /// </summary>
        protected override void ExpandNode()
        {
            try
            {
                base.ExpandNode();
                if (this._busyCursorService == null)
                {
                    this._busyCursorService = new BusyCursorService();
                }
                this._busyCursorService.SetBusyState();
                if (this.IsExpanded && !this._backgroundWorker.IsBusy)
                {
                    this._backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Exception, "LocalNetworkDisplayItem", exception.Message, exception);
            }
        }

        /// <summary>
        /// Workers do work.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event argument.</param>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Two or more networks means an earlier browse already succeeded, so the list is
                // not enumerated again.
                if (this.Networks.Count < 2)
                {
                    // The list is built on the worker thread and copied into Networks on the UI
                    // thread when the work completes.
                    Collection<NetworkDisplayItem> networks = new Collection<NetworkDisplayItem>();
                    e.Result = networks;

                    ServerEnum enumerator = new ServerEnum(ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK, ResourceUsage.RESOURCEUSAGE_ALL, ResourceDisplayType.RESOURCEDISPLAYTYPE_NETWORK, "");
                    foreach (string item in enumerator)
                    {
                        // Each enumerated entry is "name|...", and the name is the text before the
                        // first '|' after index 0.
                        string name = item.Substring(0, item.IndexOf("|", 1));
                        if (item.IndexOf("NETWORK", 1) > 0)
                        {
                            networks.Add(new NetworkDisplayItem { Name = name });
                        }
                        else
                        {
                            // Entries that are not networks are domains of the most recently added
                            // network; a domain before any network throws and is logged.
                            networks[networks.Count - 1].NetworkDomainDisplayItems.Add(new NetworkDomainDisplayItem(name, true));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Exception, "LocalNetworkDisplayItem", exception.Message, exception);
            }
        }

        /// <summary>
        /// Workers the run worker completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event argument.</param>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Result != null)
                {
                    this.Networks.Clear();
                    foreach (NetworkDisplayItem network in (Collection<NetworkDisplayItem>)e.Result)
                    {
                        this.Networks.Add(network);
                    }
                }
                // Removes the placeholder from the old list before it is replaced.
                if (this.NetworkDomainDisplayItems.Count > 0 && this.NetworkDomainDisplayItems[0].Name == ResSession.SearchingTxt)
                {
                    this.NetworkDomainDisplayItems.RemoveAt(0);
                }
                // Shows the domains of every network found.
                this.NetworkDomainDisplayItems = new ObservableCollection<NetworkDomainDisplayItem>(this.Networks.SelectMany(network => network.NetworkDomainDisplayItems));
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Exception, "LocalNetworkDisplayItem", exception.Message, exception);
            }
        }
    }
}
