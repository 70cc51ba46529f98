/*
 * Manages the reverse-connect servers listed under an add node, each a UaServerDisplayItem flagged
 * UseReverseConnect, and saves their name and discovery URL pairs to XML. The OK command takes
 * ClientEndpoint, replaces localhost with the host name and passes the result to AddCustomServer.
 * AddCustomServer rebrowses and selects a child with that URL, or creates, selects and rebrowses a
 * new one. LoadLastCustomServer reads the saved pairs into _listRecentlyUsed and starts a
 * BackgroundWorker whose completion handler turns them into children. SaveCustomServer rebuilds
 * the same list from the children and writes it in the Item/Name/DiscoveryUrl layout the loader
 * expects.
 */
using Microsoft.Practices.Prism.Commands;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.SessionConnect.Resources;
using Calrito.Opc.Ua.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    /// <summary>
    /// Add reverse server display item.
    /// </summary>
    public class AddUaReverseServerDisplayItem : AddUaDisplayItem
    {
            #region Fields
            
            /// <summary>
            /// Name and discovery URL pairs shared by load, the completion handler and save. It
            /// stays null until a file is read or a save finds children.
            /// </summary>
            private List<KeyValuePair<string, string>> _listRecentlyUsed;
            /// <summary>
            /// Its RunWorkerCompleted handler builds the children from _listRecentlyUsed.
            /// BackgroundWorker raises that event on the synchronization context captured when
            /// RunWorkerAsync was called.
            /// </summary>
            private BackgroundWorker _backgroundWorkerRecently;
            
            /// <summary>
            /// Set to each child's URL in turn inside the completion handler, and keeps the last
            /// one after the loop.
            /// </summary>
            private string _discoveryUrl;
            private IList<EndpointDescriptionEx> _endPoints;
            private string _clientEndpoint;
            /// <summary>
            /// Public and mutable. Initialize falls back to this text only when Name is empty.
            /// </summary>
            public static string DefaultName = "Discovering Reverse Server...";
            #endregion

            #region Constructor
            public AddUaReverseServerDisplayItem()
            {

                _backgroundWorkerRecently = new BackgroundWorker();
                _backgroundWorkerRecently.DoWork += backgroundWorkerRecently_DoWork;
                _backgroundWorkerRecently.RunWorkerCompleted += backgroundWorkerRecently_RunWorkerCompleted;
                UaServerDisplayItems = new ObservableCollection<UaServerDisplayItem>();

                IsEditedAdd = true;
                OkCommand = new DelegateCommand<object>(ExecuteOkCommand, CanExecuteOkCommand);
                _endPoints = new List<EndpointDescriptionEx>();
            }
            #endregion

            #region Public Properties

            /// <summary>
            /// Gets the OK command.
            /// </summary>
            /// <value>The OK command.</value>
            public DelegateCommand<object> OkCommand
            {
                get;
                private set;
            }

            /// <summary>
            /// Executes the OK command.
            /// </summary>
            private void ExecuteOkCommand(object argument)
            {
                // Opc.Ua.Utils.ReplaceLocalhost puts the machine's host name in place of localhost
                // before the URL is matched or stored. The child is added with a null Name.
                // AddCustomServer catches its own errors, and Initialize runs even after such an
                // error was logged.
                AddCustomServer(null, global::Opc.Ua.Utils.ReplaceLocalhost(ClientEndpoint));
                Initialize();
            }

            private bool CanExecuteOkCommand(object argument)
            {
                return true;
            }

            public ObservableCollection<UaServerDisplayItem> UaServerDisplayItems { get; set; }
            public IList<EndpointDescriptionEx> EndPoints
            {
                get
                {
                    return _endPoints;
                }
            }            

            #endregion 

            #region Methods

            private void backgroundWorkerRecently_DoWork(object sender, DoWorkEventArgs e)
            {

            }

            private void backgroundWorkerRecently_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // Each saved pair becomes a reverse-connect child with one placeholder
                // EndPointDisplayItem. There is no duplicate check, selection or rebrowse here.
                // After a load that did not throw, the IsLoadLastCustomServer flag keeps the
                // loader from starting this handler again.
                foreach (var server in _listRecentlyUsed)
                {
                    _discoveryUrl = server.Value;

                    var uaServerDisplayItem = new UaServerDisplayItem();
                    uaServerDisplayItem.Name = server.Key;
                    uaServerDisplayItem.DiscoveryUrl = _discoveryUrl;
                    uaServerDisplayItem.IsVisibleRemove = true;
                    uaServerDisplayItem.ParentNode = this;
                    uaServerDisplayItem.UseReverseConnect = true;
                    var endPoint = new EndPointDisplayItem();
                    uaServerDisplayItem.EndPointDisplayItems.Add(endPoint);
                    endPoint.Parent = uaServerDisplayItem;
                    UaServerDisplayItems.Add(uaServerDisplayItem);
                }
            }

            public string ClientEndpoint
            {
                get { return _clientEndpoint; }
                set
                {

                    // Raises PropertyChanged only when the value actually changes, so setting the
                    // same text again sends no notification.
                    if (_clientEndpoint != value)
                    {
                        _clientEndpoint = value;
                        OnPropertyChanged("ClientEndpoint");
                    }
                }
            }

            /// <summary>
            /// Adds the custom server.
            /// </summary>
            public void AddCustomServer(string serverUri, string clientEndpoint)
            {
                try
                {
                    // Expanded first so the matching or new child is visible in the tree.
                    IsExpanded = true;
                    bool isExists = false;
                    foreach (var item in UaServerDisplayItems)
                    {
                       // Matching uses exact, case-sensitive URL text, so URLs that differ only in
                       // letter case create a second child. On a match, the existing child is
                       // rebrowsed and selected instead of being added again.
                       if(item.DiscoveryUrl == clientEndpoint)
                        {
                            item.RebrowseCommand.Execute(null);
                            isExists = true;
                            item.IsSelected = true;
                            break;
                        }
                    }
                    if (!isExists)
                    {
                        // The new child is added to the collection before it is selected and
                        // rebrowsed, so both steps act on an item already in the tree.
                        var uaServerDisplayItem = new UaServerDisplayItem();
                        uaServerDisplayItem.Name = serverUri;
                        uaServerDisplayItem.DiscoveryUrl = clientEndpoint;
                        uaServerDisplayItem.IsVisibleRemove = true;
                        uaServerDisplayItem.ParentNode = this;
                        uaServerDisplayItem.UseReverseConnect = true;

                        UaServerDisplayItems.Add(uaServerDisplayItem);
                        uaServerDisplayItem.IsSelected = true;
                        uaServerDisplayItem.RebrowseCommand.Execute(null);

                    }

                }
                catch (Exception ex)
                {
                    // Errors raised while rebrowsing or adding are only logged.
                    ApplicationManagement.Log(TraceMasks.Error, "AddUaServerDisplayItem", ex.Message, ex);
                }
            }

        /// <summary>
        /// Set only after a load that did not throw, even when no file existed. A failed load can
        /// therefore be retried, while a successful one is not repeated.
        /// </summary>
        public bool IsLoadLastCustomServer
        { get; set; }

            public void LoadLastCustomServer()
            {
                // This if controls the whole try/catch block that follows.
                if(!IsLoadLastCustomServer)
                try
                {
                    if (File.Exists(ApplicationManagement.FilePathCustomReverseServerDiscovery))
                    {
                        // Each Item must have both Name and DiscoveryUrl children. A missing one
                        // raises NullReferenceException, which is logged and leaves the flag
                        // false. If the file is absent, the list keeps any earlier contents.
                        _listRecentlyUsed = XDocument.Load(ApplicationManagement.FilePathCustomReverseServerDiscovery).Root.Elements("Item").Select(element =>
                        {
                            return new KeyValuePair<string, string>(element.Element("Name").Value, element.Element("DiscoveryUrl").Value);
                        }).ToList();
                    }

                    if (_listRecentlyUsed != null)
                    {
                        // The IsBusy check avoids the InvalidOperationException that
                        // RunWorkerAsync throws while a previous run is still pending.
                        if (!_backgroundWorkerRecently.IsBusy)
                            _backgroundWorkerRecently.RunWorkerAsync();
                    }
                    IsLoadLastCustomServer = true;
                }
                catch (Exception ex)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "AddUaServerDisplayItem", ex.Message, ex);
                }
            }

            /// <summary>
            /// Saves the custom servers.
            /// </summary>
            public void SaveCustomServer()
            {
                try
                {
                    // The list is rebuilt only from the current children, so removed servers
                    // disappear from the file.
                    if (_listRecentlyUsed != null)
                        _listRecentlyUsed.Clear();

                    foreach (var item in UaServerDisplayItems)
                    {
                        if (_listRecentlyUsed == null)
                            _listRecentlyUsed = new List<KeyValuePair<string, string>>();
                        // KeyValuePair equality compares both Key and Value. Only identical pairs
                        // are merged, and the same URL under two different names is stored twice.
                        if (!_listRecentlyUsed.Contains(new KeyValuePair<string, string>(item.Name, item.DiscoveryUrl)))
                        {
                            _listRecentlyUsed.Add(new KeyValuePair<string, string>(item.Name, item.DiscoveryUrl));
                        }
                    }

                    // The list is null only when nothing was loaded and there are no children, and
                    // then the file is left untouched.
                    if (_listRecentlyUsed != null)
                    {
                        if (!File.Exists(ApplicationManagement.FilePathCustomReverseServerDiscovery))
                        {
                            // The directory must exist before the file can be created or saved.
                            Directory.CreateDirectory(Path.GetDirectoryName(ApplicationManagement.FilePathCustomReverseServerDiscovery));
                            var file = new FileStream(ApplicationManagement.FilePathCustomReverseServerDiscovery, FileMode.OpenOrCreate, FileAccess.Write);
                            file.Close();
                            file.Dispose();
                        }
                        // Writes one Item element per pair, with Name and DiscoveryUrl children,
                        // under a CustomDiscovery root, which is the shape LoadLastCustomServer
                        // reads. A null Name, as the OK command produces, is written as an empty
                        // Name element and reads back as an empty string.
                        var xml = new XDocument(
                            new XElement("CustomDiscovery",
                                        _listRecentlyUsed.ToArray().Select(dir => {
                                            var at = new XElement("Item");
                                            at.Add(new XElement("Name", dir.Key));
                                            at.Add(new XElement("DiscoveryUrl", dir.Value));
                                            return at;
                                        })));
                        xml.Save(ApplicationManagement.FilePathCustomReverseServerDiscovery);
                    }
                }
                catch (Exception ex)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "AddUaServerDisplayItem", ex.Message, ex);
                }
            }

            /// <summary>
            /// Resets the properties.
            /// </summary>
            public override void Initialize()
            {
                base.Initialize();

                // An existing Name is kept, and only an empty one falls back to DefaultName.
                if (string.IsNullOrEmpty(Name))
                {
                    Name = DefaultName;
                }
                IsEditedAdd = true;
            }

            #endregion
    }
}
