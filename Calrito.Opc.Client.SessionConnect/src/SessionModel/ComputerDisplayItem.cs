using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Opc.Ua;
using Calrito.Opc.Client.Interfaces.Services;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Services;

namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    /// <summary>
    /// Computer.
    /// </summary>
    public class ComputerDisplayItem : SessionConnectDisplayItem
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
        /// The searching string.
        /// </summary>
        private string _searchingTxt = Resources.ResSession.SearchingTxt;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComputerDisplayItem"/> class.
        /// </summary>
        public ComputerDisplayItem()
        {
            // The worker is created once per item; ExpandNode checks IsBusy so a second expand
            // while a search runs does not start another one.
            this._backgroundWorker = new BackgroundWorker();
            this._backgroundWorker.DoWork += this.worker_DoWork;
            this._backgroundWorker.RunWorkerCompleted += this.worker_RunWorkerCompleted;

            // Starts with a single searching placeholder so the tree shows an expander and a busy
            // row before any search has run.
            this.UaServerDisplayItems = new ObservableCollection<UaServerDisplayItem>();
            this.UaServerDisplayItems.Add(new UaServerDisplayItem
            {
                Name = _searchingTxt,
                IsProcessing = true
            });

            this.RebrowseCommand = new DelegateCommand<object>(this.ExecuteRebrowseCommand, this.CanExecuteRebrowseCommand);
            this.RemoveCommand = new DelegateCommand<object>(this.ExecuteRemoveCommand, this.CanExecuteRemoveCommand);
        }

        /// <summary>
        /// Used for placeholder computers; the argument is not read and no searching child is
        /// added, so the placeholder itself never shows a nested searching row.
        /// </summary>
        public ComputerDisplayItem(string searching)
        {
            this._backgroundWorker = new BackgroundWorker();
            this._backgroundWorker.DoWork += this.worker_DoWork;
            this._backgroundWorker.RunWorkerCompleted += this.worker_RunWorkerCompleted;

            this.UaServerDisplayItems = new ObservableCollection<UaServerDisplayItem>();

            this.RebrowseCommand = new DelegateCommand<object>(this.ExecuteRebrowseCommand, this.CanExecuteRebrowseCommand);
            this.RemoveCommand = new DelegateCommand<object>(this.ExecuteRemoveCommand, this.CanExecuteRemoveCommand);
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
            // Forces the expanded state first, because ExpandNode only starts the search while
            // IsExpanded is true.
            this.IsExpanded = true;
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
        /// Gets the remove command.
        /// </summary>
        /// <value>The remove command.</value>
        public DelegateCommand<object> RemoveCommand { get; private set; }

        /// <summary>
        /// Executes the Remove command.
        /// </summary>
        /// <param name="argument">The argument.</param>
        private void ExecuteRemoveCommand(object argument)
        {
            try
            {
                if (this.ParentNode != null)
                {
                    // Only computers held under a custom discovery parent can be removed; for any
                    // other parent the command does nothing.
                    var addUaDiscoverDisplayItem = this.ParentNode as AddUaDiscoverDisplayItem;
                    if (addUaDiscoverDisplayItem != null && addUaDiscoverDisplayItem.CustomComputers.Contains(this))
                    {
                        addUaDiscoverDisplayItem.CustomComputers.Remove(this);
                    }
                }
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Exception, "ComputerDisplayItem", exception.Message, exception);
            }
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
        /// Gets or sets the ua server display items.
        /// </summary>
        /// <value>The ua server display items.</value>
        public ObservableCollection<UaServerDisplayItem> UaServerDisplayItems { get; set; }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public AddUaDisplayItem ParentNode { get; set; }

        /// <summary>
        /// Gets or sets the applications.
        /// </summary>
        /// <value>The applications.</value>
        public IList<ApplicationDescription> Applications { get; set; }

        /// <summary>
        /// Called when the tree view item get expanded.
        /// This method search the application, on custom discovery uses the parent item.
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

                // Re-adds the searching placeholder after a completed search left the list empty,
                // so the user sees the search in progress again.
                if (this.UaServerDisplayItems.Count == 0)
                {
                    this.UaServerDisplayItems.Add(new UaServerDisplayItem
                    {
                        Name = _searchingTxt,
                        IsProcessing = true
                    });
                }

                // Skips the search when collapsed or when a search is already running; the busy
                // cursor is still set in both cases.
                if (this.IsExpanded && !this._backgroundWorker.IsBusy)
                {
                    this._backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Exception, "ComputerDisplayItem", exception.Message, exception);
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
                // Runs on the UI thread, so the collection is rebuilt here rather than in DoWork;
                // the placeholder row is removed together with old results.
                this.UaServerDisplayItems.Clear();

                if (this.Applications != null)
                {
                    foreach (var applicationDescription in this.Applications)
                    {
                        // One child per discovery URL, so a server offering several URLs appears
                        // several times.
                        foreach (string url  in applicationDescription.DiscoveryUrls)
                        {
                            var item = new UaServerDisplayItem(applicationDescription, url);
                            item.ParentNode = this;
                            this.UaServerDisplayItems.Add(item);
                        }
                    }

                    // Selecting is skipped when Applications is null, which happens when the
                    // parent is neither absent nor a custom discovery item.
                    base.IsSelected = true;
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Exception", MessageBoxButton.OK, MessageBoxImage.Stop);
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
                // Runs on a worker thread; it only sets Applications and must not touch the bound
                // collections.
                string url = this.Name;

                if (this.ParentNode == null)
                {
                    // The local entry and the searching placeholder both resolve to this machine.
                    if (this.Name == Resources.ResSession.LocalTxt || this.Name == _searchingTxt)
                    {
                        url = System.Environment.MachineName;
                    }
                    else
                    {
                        // Backslashes are stripped so a network name such as \\HOST becomes a
                        // plain host name for the discovery URL.
                        url = this.Name.Replace(@"\", string.Empty);
                    }

                    // The host is inserted into the first default discovery URL format from the
                    // stack.
                    url = Utils.Format(Utils.DiscoveryUrls[0], new object[] { url });
                    this.Applications = ApplicationManagement.Application.DiscoverServers(url);
                }
                else
                {
                    // Under a custom discovery parent the name is already a full discovery URL and
                    // is used unchanged.
                    url = this.Name;
                    if (this.ParentNode is AddUaDiscoverDisplayItem)
                    {
                        this.Applications = ApplicationManagement.Application.DiscoverServers(url);
                    }
                }
            }
            catch (Exception exception)
            {
                // On failure an empty list is set so the completed handler clears the placeholder
                // and shows no servers instead of keeping stale results.
                this.Applications = new List<ApplicationDescription>();
                ApplicationManagement.Log(TraceMasks.Exception, "ComputerDisplayItem", exception.Message, exception);
            }
        }
    }
}
