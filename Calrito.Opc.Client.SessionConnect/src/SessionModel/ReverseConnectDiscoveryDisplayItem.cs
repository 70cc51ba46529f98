/*
 * Tree node for reverse-connect servers that holds a single AddUaReverseServerDisplayItem as the
 * first entry of AddUaServerDisplayItems, keeping the same object in _uaServer. Expanding the node
 * tells that entry to load the last custom servers, and SaveCustomDiscovery asks the entry at
 * index 0 to save them. Both paths therefore depend on the add-server entry created in the
 * constructor staying first in the collection.
 */
namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    #region NameSpaces

    using System;
    using System.Collections.ObjectModel;
    using Model;

    #region Using Directives

    using Resources;
    #endregion

    #endregion

    /// <summary>
    ///     DisplayItem for reverse connect server
    /// </summary>
    public class ReverseConnectDiscoveryDisplayItem : SessionConnectDisplayItem
    {
        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        public ReverseConnectDiscoveryDisplayItem()
        {
            AddUaServerDisplayItems = new ObservableCollection<AddUaDisplayItem>();

            // The add-server entry sits at index 0, and SaveCustomDiscovery relies on that
            // position.
            _uaServer = new AddUaReverseServerDisplayItem
            {
                Name = ResSession.AddUaServerTxt
            };
            AddUaServerDisplayItems.Add(_uaServer);
        }

        #endregion

        #region Public Members

        #region Properties

        /// <summary>
        ///     Gets all custom uaServers
        /// </summary>
        public ObservableCollection<AddUaDisplayItem> AddUaServerDisplayItems { get; set; }

        #endregion

        #endregion

        #region Private / Internal Members

        /// <summary>
        /// Same object as AddUaServerDisplayItems[0]; ExpandNode uses this field, while
        /// SaveCustomDiscovery reads the collection.
        /// </summary>
        private AddUaReverseServerDisplayItem _uaServer;

        #region Handler

        /// <summary>
        ///     Is executed when the node is expanded/collapsed.
        /// </summary>
        protected override void ExpandNode()
        {
            base.ExpandNode();
            // Loading happens only on expand; collapsing does nothing beyond the base call.
            if (IsExpanded)
            {
                // load custom servers
                _uaServer.LoadLastCustomServer();
            }
        }
        #endregion

        #endregion

        #region Public Members

        /// <summary>
        /// Persists the custom reverse-connect servers held by the entry at index 0; the cast
        /// throws if something else has been put first, and that exception is caught and logged.
        /// </summary>
        public void SaveCustomDiscovery()
        {
            try
            {
                // An empty collection skips the save silently.
                if (AddUaServerDisplayItems.Count > 0)
                {
                    ((AddUaReverseServerDisplayItem)AddUaServerDisplayItems[0]).SaveCustomServer();
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ReverseConnectDiscoveryDisplayItem", ex.Message, ex);
            }
        }


        #endregion

    }
}
