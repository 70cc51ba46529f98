using System;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Commands;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.SessionConnect.Resources;

namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    /// <summary>
    /// Network.
    /// </summary>
    public class NetworkDisplayItem : SessionConnectDisplayItem
    {
        /// <summary>
        /// The searching string.
        /// </summary>
        private string _searchingTxt = ResSession.SearchingTxt;

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkDisplayItem"/> class.
        /// </summary>
        public NetworkDisplayItem()
        {
            // Starts empty; LocalNetworkDisplayItem fills it from its worker.
            this.NetworkDomainDisplayItems = new ObservableCollection<NetworkDomainDisplayItem>();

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
        /// Gets or sets the network domain display items.
        /// </summary>
        public ObservableCollection<NetworkDomainDisplayItem> NetworkDomainDisplayItems { get; set; }

        /// <summary>
        /// Called when the tree view item get expanded.
        /// This method search the domians.
        /// </summary>
        protected override void ExpandNode()
        {
            try
            {
                base.ExpandNode();
                // Only removes a leading searching placeholder; no browse is started from here.
                if (this.NetworkDomainDisplayItems.Count > 0 && this.NetworkDomainDisplayItems[0].Name == this._searchingTxt)
                {
                    this.NetworkDomainDisplayItems.RemoveAt(0);
                }

            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Exception, "NetworkDisplayItem", exception.Message, exception);
            }
        }
    }
}
