using System;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Commands;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.SessionConnect.Resources;

namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    /// <summary>
    /// Root of the custom entries: child 0 is the manual server entry and child 1 is the custom
    /// discovery list; SaveCustomDiscovery relies on this order.
    /// </summary>
    public class CustomDiscoveryDisplayItem : SessionConnectDisplayItem
    {
        private AddUaServerDisplayItem _uaServer;
        public CustomDiscoveryDisplayItem()
        {
            this.AddUaServerDisplayItems = new ObservableCollection<AddUaDisplayItem>();
            this._uaServer = new AddUaServerDisplayItem
            {
                Name = ResSession.AddUaServerTxt
            };
            this.AddUaServerDisplayItems.Add(this._uaServer);

            var item = new AddUaDiscoverDisplayItem
            {
                Name = ResSession.AddUaDiscoverTxt
            };
            // Saved discovery entries are loaded when the item is built, while saved servers load
            // only on expand.
            item.LoadLastCustomDiscovery();
            this.AddUaServerDisplayItems.Add(item);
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
            // Clears the loaded flag and the list so the next LoadLastCustomServer reads the saved
            // servers again.
            this._uaServer.IsLoadLastCustomServer = false;
            this._uaServer.UaServerDisplayItems.Clear();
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
        /// Adds to server node.
        /// </summary>
        public ObservableCollection<AddUaDisplayItem> AddUaServerDisplayItems { get; set; }

        /// <summary>
        /// Called when [expand].
        /// </summary>
        protected override void ExpandNode()
        {
            base.ExpandNode();

            if (this.IsExpanded)
            {
                // Called on every expand; repeated loads are left to that method to limit.
                this._uaServer.LoadLastCustomServer();
            }
        }

        public void SaveCustomDiscovery()
        {
            try
            {
                // A count above zero is checked but both index 0 and index 1 are cast, so the
                // constructor's two children must stay in place.
                if (this.AddUaServerDisplayItems.Count > 0)
                {
                    ((AddUaServerDisplayItem)AddUaServerDisplayItems[0]).SaveCustomServer();
                    ((AddUaDiscoverDisplayItem)AddUaServerDisplayItems[1]).SaveCustomDiscovery();
                }
            }
            catch (Exception exception)
            {
                ApplicationManagement.Log(TraceMasks.Exception, "CustomDiscoveryDisplayItem", exception.Message, exception);
            }
        }
    }
}
