/*
 * Keeps a user-editable list of custom discovery hosts as child ComputerDisplayItem nodes and
 * saves their names to an XML file. The edit node's Name holds the text the user typed. The OK
 * command turns that text into a child through AddCustomServer, and Initialize then resets Name to
 * the resource prompt. LoadLastCustomDiscovery reads the Name elements from the file and passes
 * each one through AddCustomServer. SaveCustomDiscovery rebuilds _listRecentlyUsed from the
 * children and writes it back in the same CustomDiscovery/Name layout, so the cached list is
 * shared by load and save.
 */
using Microsoft.Practices.Prism.Commands;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.SessionConnect.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    internal class AddUaDiscoverDisplayItem : AddUaDisplayItem
    {
            #region Fields

            /// <summary>
            /// Names last read from or written to the discovery file. It stays null until a load
            /// finds the file or a save finds children, and each save clears and refills it.
            /// </summary>
            private List<string> _listRecentlyUsed;
            #endregion
           
            #region Constructor
            public AddUaDiscoverDisplayItem()
            {
                CustomComputers = new ObservableCollection<ComputerDisplayItem>();
                OkCommand = new DelegateCommand<object>(ExecuteOkCommand, CanExecuteOkCommand);
                // Marks this node as the editable add entry from the start; Initialize sets it
                // again after each OK.
                IsEditedAdd = true;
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
                // AddCustomServer must run first because Initialize overwrites Name with the
                // prompt text. If AddCustomServer throws, Initialize is skipped and the typed text
                // stays for another try.
                try
                {
                    AddCustomServer(Name);
                    Initialize();
                }
                catch (Exception ex)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "AddUaDiscoverDisplayItem", ex.Message, ex);
                }

            }

            /// <summary>
            /// Always true, so the OK button is enabled even while Name still holds the prompt
            /// text.
            /// </summary>
            private bool CanExecuteOkCommand(object argument)
            {
                return true;
            }

            public ObservableCollection<ComputerDisplayItem> CustomComputers { get; set; }


            #endregion

            public void AddCustomServer(string name)
            {
                // An existing name is removed and added again, which moves it to the end: with
                // children a, b, AddCustomServer("a") leaves b, a. Only the first match is
                // removed. The break right after Remove is required because continuing to
                // enumerate a modified ObservableCollection throws.
                foreach (var item in CustomComputers)
                {
                    if(item.Name.Equals(name))
                    {
                        CustomComputers.Remove(item);
                        break;
                    }
                }
                // The name also serves as the discovery URL. IsExpanded then opens this node so
                // the new child is shown.
                CustomComputers.Add(new ComputerDisplayItem() { Name = name,ParentNode =this,IsVisibleRemove=true,DiscoveryUrl = name });
                IsExpanded = true;
            }

            public void LoadLastCustomDiscovery()
            {
                try
                {
                    // If the file is missing, the list keeps its earlier contents and a repeated
                    // call adds the same names again. The replace-by-name in AddCustomServer keeps
                    // that from creating duplicates.
                    if (File.Exists(ApplicationManagement.FilePathCustomDiscovery))
                    {
                        // Reads the text of each Name element directly under the root, whatever
                        // the root element is called.
                        _listRecentlyUsed = XDocument.Load(ApplicationManagement.FilePathCustomDiscovery).Root.Elements("Name").Select(element => element.Value).ToList();
                    }

                    if (_listRecentlyUsed != null)
                    {
                        foreach (var item in _listRecentlyUsed)
                        {
                            AddCustomServer(item);
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Read and parse failures are only logged, and children added before the
                    // failure remain.
                    ApplicationManagement.Log(TraceMasks.Error, "AddUaDiscoverDisplayItem", ex.Message, ex);
                }
            }

            /// <summary>
            /// Saves the custom discovery entries.
            /// </summary>
            public void SaveCustomDiscovery()
            {
                try
                {
                    // The list is rebuilt only from the current children, so names removed from
                    // CustomComputers drop out of the file.
                    if (_listRecentlyUsed != null)
                        _listRecentlyUsed.Clear();


                    foreach (var item in CustomComputers)
                    {
                        if (_listRecentlyUsed == null)
                            _listRecentlyUsed = new List<string>();
                        // A name that appears more than once is written once.
                        if (!_listRecentlyUsed.Contains(item.Name))
                        {
                            _listRecentlyUsed.Add(item.Name);
                        }
                    }

                    // The list is still null only when nothing was loaded and there are no
                    // children, and then the file is not touched. A cleared but empty list still
                    // writes an empty CustomDiscovery root.
                    if (_listRecentlyUsed != null)
                    {
                        if (!File.Exists(ApplicationManagement.FilePathCustomDiscovery))
                        {
                            // The folder is created first because XDocument.Save does not create
                            // missing directories. The empty file is closed before Save opens the
                            // path again.
                            Directory.CreateDirectory(Path.GetDirectoryName(ApplicationManagement.FilePathCustomDiscovery));
                            var file = new FileStream(ApplicationManagement.FilePathCustomDiscovery, FileMode.OpenOrCreate, FileAccess.Write);
                            file.Close();
                            file.Dispose();
                        }
                        var xml = new XDocument(
                            new XElement("CustomDiscovery",
                                        _listRecentlyUsed.ToArray().Select(dir => new XElement("Name", dir))));
                        xml.Save(ApplicationManagement.FilePathCustomDiscovery);
                    }
                }
                catch (Exception ex)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "AddUaDiscoverDisplayItem", ex.Message, ex);
                }
            }
            /// <summary>
            /// Resets the properties.
            /// </summary>
            public override void Initialize()
            {
                base.Initialize();
                // Restores the prompt text after base.Initialize, so the edit node shows it again
                // after each OK.
                Name = ResSession.AddUaDiscoverTxt;
                IsEditedAdd = true;
            }
    }
}
