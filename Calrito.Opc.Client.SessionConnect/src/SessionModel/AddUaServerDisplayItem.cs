/*
 * Manages servers added by discovery URL under an add node and saves those URLs to XML. The OK
 * command passes the typed Name to AddCustomServer, which rebrowses an existing child with the
 * same URL or creates, selects and rebrowses a new one. Initialize then restores the prompt text.
 * LoadLastCustomServer reads the saved URLs into _listRecentlyUsed and starts a BackgroundWorker
 * whose completion handler builds one child per URL. SaveCustomServer rebuilds the list from the
 * children's URLs and writes it in the CustomDiscovery/Name layout the loader reads; display names
 * are not stored and are rebuilt on load.
 */
using Microsoft.Practices.Prism.Commands;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.SessionConnect.Resources;
using Calrito.Opc.Ua.Client;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    /// <summary>
    /// Add server display item.
    /// </summary>
    public class AddUaServerDisplayItem : AddUaDisplayItem
    {
            #region Fields

            /// <summary>
            /// Discovery URLs shared by load, the completion handler and save. It stays null until
            /// a file is read or a save finds children.
            /// </summary>
            private List<string> _listRecentlyUsed;
            /// <summary>
            /// Its RunWorkerCompleted handler creates the children, on the synchronization context
            /// captured when RunWorkerAsync was called.
            /// </summary>
            private BackgroundWorker _backgroundWorkerRecently;
            
            private string _discoveryUrl;
            private IList<EndpointDescriptionEx> _endPoints;
            #endregion

            #region Constructor
            public AddUaServerDisplayItem()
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
                // AddCustomServer must run before Initialize, which replaces Name with the prompt
                // text. Exceptions from Initialize are not caught here.
                AddCustomServer(Name);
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
                // Each URL becomes a child named with the ServerURL resource text, a space and the
                // URL, and gets one placeholder EndPointDisplayItem. For a URL u, the name is
                // "<ServerURL text> u". There is no duplicate check or rebrowse here.
                foreach (var server in _listRecentlyUsed)
                {
                    _discoveryUrl = server;

                    var uaServerDisplayItem = new UaServerDisplayItem();
                    uaServerDisplayItem.Name =$"{ResSession.ServerURL} {_discoveryUrl}";
                    uaServerDisplayItem.DiscoveryUrl = _discoveryUrl;
                    uaServerDisplayItem.IsVisibleRemove = true;
                    uaServerDisplayItem.ParentNode = this;
                    var endPoint = new EndPointDisplayItem();
                    uaServerDisplayItem.EndPointDisplayItems.Add(endPoint);
                    endPoint.Parent = uaServerDisplayItem;
                    UaServerDisplayItems.Add(uaServerDisplayItem);
                }
            }

            /// <summary>
            /// Adds the custom server.
            /// </summary>
            public void AddCustomServer(string name)
            {
                try
                {
                    IsExpanded = true;
                    bool isExists = false;
                    foreach (var item in UaServerDisplayItems)
                    {
                        // Matching uses an exact string comparison of URLs. An existing child is
                        // rebrowsed but, unlike a new one, not selected.
                        if (item.DiscoveryUrl == name)
                        {
                            item.RebrowseCommand.Execute(null);
                            isExists = true;
                            break;
                        }
                    }
                    if (!isExists)
                    {
                        var uaServerDisplayItem = new UaServerDisplayItem();
                        // The typed text serves as both the display name and the discovery URL.
                        uaServerDisplayItem.Name = name;
                        uaServerDisplayItem.DiscoveryUrl = name;
                        uaServerDisplayItem.IsVisibleRemove = true;
                        uaServerDisplayItem.ParentNode = this;
                        UaServerDisplayItems.Add(uaServerDisplayItem);
                        uaServerDisplayItem.IsSelected = true;
                        uaServerDisplayItem.RebrowseCommand.Execute(null);
                    }

                }
                catch (Exception ex)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "AddUaServerDisplayItem", ex.Message, ex);
                }
            }
        
        public bool IsLoadLastCustomServer
        { get; set; }

        public void LoadLastCustomServer()
            {
                // This if controls the whole try/catch block. The flag is set only after a load
                // that did not throw, so a failure can be retried and a success is not repeated,
                // even when no file existed.
                if (!IsLoadLastCustomServer)
                    try
                    {
                        if (File.Exists(ApplicationManagement.FilePathCustomServerDiscovery))
                        {
                            // Reads the text of each Name element under the root. A missing file
                            // leaves the list with its earlier contents.
                            _listRecentlyUsed = XDocument.Load(ApplicationManagement.FilePathCustomServerDiscovery).Root.Elements("Name").Select(element => element.Value).ToList();
                        }

                        if (_listRecentlyUsed != null)
                        {
                            // The IsBusy check avoids the InvalidOperationException that
                            // RunWorkerAsync throws while a previous run is pending.
                            if(!_backgroundWorkerRecently.IsBusy)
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
                    if (_listRecentlyUsed != null)
                        _listRecentlyUsed.Clear();


                    // Only DiscoveryUrl is saved, so typed names are lost and reloaded children
                    // get the prefixed name instead. A URL that appears more than once is written
                    // once.
                    foreach (var item in UaServerDisplayItems)
                    {
                        var server = item.DiscoveryUrl;
                        if (_listRecentlyUsed == null)
                            _listRecentlyUsed = new List<string>();
                        if (!_listRecentlyUsed.Contains(server))
                        {
                            _listRecentlyUsed.Add(server);
                        }
                    }

                    // The list is null only if nothing was loaded and there are no children, and
                    // then no file is written. An empty list writes an empty root.
                    if (_listRecentlyUsed != null)
                    {
                        if (!File.Exists(ApplicationManagement.FilePathCustomServerDiscovery))
                        {
                            // The directory is created first because XDocument.Save does not
                            // create missing folders.
                            Directory.CreateDirectory(Path.GetDirectoryName(ApplicationManagement.FilePathCustomServerDiscovery));
                            var file = new FileStream(ApplicationManagement.FilePathCustomServerDiscovery, FileMode.OpenOrCreate, FileAccess.Write);
                            file.Close();
                            file.Dispose();
                        }
                        var xml = new XDocument(
                            new XElement("CustomDiscovery",
                                        _listRecentlyUsed.ToArray().Select(dir => new XElement("Name", dir))));
                        xml.Save(ApplicationManagement.FilePathCustomServerDiscovery);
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
                // Resets Name to the prompt after base.Initialize, so the edit node shows the add
                // entry again.
                Name = ResSession.AddUaServerTxt;
                IsEditedAdd = true;
            }

            #endregion  
    }
}
