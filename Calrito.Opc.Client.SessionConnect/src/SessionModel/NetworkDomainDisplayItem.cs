using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Practices.Prism.Commands;
using Calrito.Opc.Client.Interfaces.Services;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Services;

namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    /// <summary>
    /// NetworkDomain.
    /// </summary>
    public class NetworkDomainDisplayItem : SessionConnectDisplayItem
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
        /// The hosts.
        /// </summary>
        private List<SERVER_INFO_101> _hosts;

        /// <summary>
        /// True if a rebrowse was requested by the user.
        /// </summary>
        private bool _isRebrowse;

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkDomainDisplayItem"/> class.
        /// </summary>
        /// <param name="withComputer">True adds a searching computer node.</param>
        public NetworkDomainDisplayItem(string name, bool withComputer)
        { 
            this.Name = name;
            this._isRebrowse = false;
            this._hosts = new List<SERVER_INFO_101>();
            this._backgroundWorker = new BackgroundWorker();
            this._backgroundWorker.DoWork += this.worker_DoWork;
            this._backgroundWorker.RunWorkerCompleted += this.worker_RunWorkerCompleted;

            this.DomainComputers = new ObservableCollection<ComputerDisplayItem>();

            if (withComputer)
            {
                // A placeholder computer built with the string overload, so it has no nested
                // searching row of its own.
                this.DomainComputers.Add(new ComputerDisplayItem(Resources.ResSession.SearchingTxt)
                {
                    Name = Resources.ResSession.SearchingTxt,
                    IsProcessing = true
                });
            }

            this.RebrowseCommand = new DelegateCommand<object>(this.ExecuteRebrowseCommand, this.CanExecuteRebrowseCommand);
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
            this._isRebrowse = true;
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
        /// Gets or sets the domain computers.
        /// </summary>
        /// <value>The domain computers.</value>
        public ObservableCollection<ComputerDisplayItem> DomainComputers { get; set; }

        /// <summary>
        /// Called when the tree view item get expanded.
        /// Expands the node.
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

                // A real first computer means the domain was browsed already; only a rebrowse
                // searches again.
                if (this.DomainComputers.Count > 0 && this.DomainComputers[0].Name != Resources.ResSession.SearchingTxt && !this._isRebrowse)
                {
                    return;
                }

                if (this.IsExpanded && !this._backgroundWorker.IsBusy)
                {
                    // The list is reset to a single placeholder before the search so old hosts are
                    // not shown during it.
                    DomainComputers.Clear();
                    DomainComputers.Add(new ComputerDisplayItem(Resources.ResSession.SearchingTxt)
                    {
                        Name = Resources.ResSession.SearchingTxt,
                        IsProcessing = true
                    });

                    this._backgroundWorker.RunWorkerAsync();
                    // Cleared only once a search has started, so a rebrowse asked for while busy
                    // stays pending for the next expand.
                    this._isRebrowse = false;
                }
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Exception, "NetworkDomainDisplayItem.ExpandNode", "ExpandNode error: " + exception.Message, exception);
            }
        }


        /// <summary>
        /// Workers run worker completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event argument.</param>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Replaces the placeholder with the hosts found; a failed search leaves the list
                // empty.
                this.DomainComputers.Clear();

                foreach (SERVER_INFO_101 info in this._hosts)
                {
                    this.DomainComputers.Add(new ComputerDisplayItem { Name = info.sv101_name });
                }
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Exception, "NetworkDomainDisplayItem.AddDomainComputers", "AddDomainComputers error: " + exception.Message, exception);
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
                this._hosts.Clear();
                // The list of hosts is replaced, not filled; on an exception it keeps the cleared,
                // empty list from the line before.
                this._hosts = ServerEnum.GetServerList(SV_101_TYPES.SV_TYPE_WORKSTATION, this.Name);
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Exception, "NetworkDomainDisplayItem.GetServerList", "GetServerList error: " + exception.Message, exception);
            }
        }
    }
}
