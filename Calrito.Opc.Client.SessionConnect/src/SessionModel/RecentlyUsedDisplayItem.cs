/*
 * Keeps the list of recently used endpoints for the session connect tree and stores it as XML at
 * ApplicationManagement.FilePathRecentlyUsed, using a DataContractSerializer over the whole
 * collection. Expanding the node clears the list and reloads it from the file. AddEndPoint also
 * reloads first, then inserts the new endpoint at the front unless an entry with the same URL and
 * security mode is already there. AddEndPoint changes only the in-memory list, so it is written
 * back only by a later SaveEndPoints call, which Remove also makes. A lone entry with a null
 * EndpointDescription is a placeholder: AddEndPoint drops it and SaveEndPoints refuses to write
 * it.
 */
namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
    #region NameSpaces

    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Windows;
    using System.Xml;
    using Microsoft.Practices.Prism.Commands;
    using Model;
    using Model.Interfaces;
    using Model.Project;
    using Resources;
    using UIModel.MVVM;

    #region Using Directives

    using Calrito.Opc.Ua.Client;

    #endregion

    #endregion

    /// <summary>
    ///     DisplayItem for the recently used endpoints
    /// </summary>
    [DataContract]
    public class RecentlyUsedDisplayItem : SessionConnectDisplayItem
    {
        #region Constructors

        /// <summary>
        /// Backing field for EndPointDisplayItems; LoadEndPoints replaces it with the deserialized
        /// collection rather than filling the existing one.
        /// </summary>
        private ObservableCollection<EndPointDisplayItem> _endPointDisplayItems;

        /// <summary>
        ///     Constructor
        /// </summary>
        public RecentlyUsedDisplayItem()
        {
            // A new instance starts with one entry whose EndpointDescription is null; AddEndPoint
            // and SaveEndPoints both recognise this single-entry shape as "nothing stored yet".
            EndPointDisplayItems = new ObservableCollection<EndPointDisplayItem>();
            EndPointDisplayItems.Add(new EndPointDisplayItem(null));

            RebrowseCommand = new DelegateCommand<object>(ExecuteRebrowseCommand, CanExecuteRebrowseCommand);
        }

        #endregion

        #region Public Members

        #region Commands

        #region RebrowseCommand

        /// <summary>
        ///     Gets the rebrowse command
        /// </summary>
        public DelegateCommand<object> RebrowseCommand { get; private set; }

        /// <summary>
        /// Forces a reload from the file: when the node is already expanded the IsExpanded setter
        /// does nothing, so the explicit ExpandNode call performs the reload.
        /// </summary>
        private void ExecuteRebrowseCommand(object argument)
        {
            IsExpanded = true;
            ExpandNode();
        }

        private bool CanExecuteRebrowseCommand(object argument)
        {
            return true;
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        ///     Gets/sets the recently used endpoints.
        /// </summary>
        public ObservableCollection<EndPointDisplayItem> EndPointDisplayItems
        {
            get => _endPointDisplayItems;
            set
            {
                // LoadEndPoints assigns a whole new collection, so bound views learn of the new
                // list through this notification rather than through collection events.
                if (_endPointDisplayItems != value)
                {
                    _endPointDisplayItems = value;
                    OnPropertyChanged("EndPointDisplayItems");
                }
            }
        }

        #endregion

        #endregion

        #region Private / Internal Members

        /// <summary>
        ///     Is executed when the node is expanded/collapsed.
        /// </summary>
        protected override void ExpandNode()
        {
            base.ExpandNode();
            if (IsExpanded)
            {
                // Clearing first means that if the file is missing or cannot be read, the expanded
                // node shows an empty list.
                EndPointDisplayItems.Clear();
                LoadEndPoints();
            }
        }

        /// <summary>
        ///     remove the session from the ui list of recently used
        /// </summary>
        /// <param name="Endpoint"></param>
        public void Remove(EndPointDisplayItem Endpoint)
        {
            // Only an entry actually in the list causes a rewrite of the file, so removing an
            // unknown item leaves the stored list untouched.
            if (EndPointDisplayItems.Contains(Endpoint))
            {
                EndPointDisplayItems.Remove(Endpoint);
                SaveEndPoints();
            }
        }

        /// <summary>
        ///     Adds the current Endpoint to the file of recently used endpoints
        /// </summary>
        /// <param name="endpointDescription"></param>
        /// <param name="useReverseConnect"></param>
        /// <param name="clientUrl"></param>
        public void AddEndPoint(EndpointDescriptionEx endpointDescription, bool useReverseConnect, string clientUrl)
        {
            try
            {
                if (endpointDescription != null)
                {
                    // Reloading first merges the new endpoint into the stored list rather than
                    // into whatever the node currently shows; this replaces the
                    // EndPointDisplayItems collection.
                    LoadEndPoints();

                    // Removes the constructor placeholder so it does not end up beside the real
                    // entry.
                    if (EndPointDisplayItems.Count == 1 && EndPointDisplayItems[0].EndpointDescription == null)
                        EndPointDisplayItems.Clear();

                    var exists = false;
                    foreach (var item in EndPointDisplayItems)
                    {
                        // Two entries count as the same when EndpointUrl and SecurityMode match;
                        // SecurityPolicy is not compared, so the same URL and mode under a
                        // different policy is treated as a duplicate and not added.
                        if (endpointDescription != null && item.EndpointDescription != null &&
                            item.EndpointDescription.EndpointUrl.Equals(endpointDescription.EndpointUrl))
                            if (item.EndpointDescription.SecurityMode.Equals(endpointDescription.SecurityMode))
                            {
                                exists = true;
                                break;
                            }
                    }

                    if (!exists)
                    {
                        var endpointDisplayItem = new EndPointDisplayItem(endpointDescription)
                        {
                            Name = $"{endpointDescription.EndpointUrl} - {endpointDescription.SecurityPolicy.Split('#').Last()}",
                            ParentIsRecentlyUsed = true,
                            RecentlyUsedParent = this,
                            UseReverseConnect = useReverseConnect
                        };
                        if (useReverseConnect)
                        {
                            endpointDisplayItem.ReverseConnectClientEndpoint = clientUrl;
                        }

                        // Newest entries go to index 0, which is why SaveEndPoints trims from the
                        // end of the list.
                        EndPointDisplayItems.Insert(0, endpointDisplayItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so a failed add leaves the list as it
                // stood when the exception occurred.
                ApplicationManagement.Log(TraceMasks.Error, "RecentlyUsedDisplayItem", ex.Message, ex);
            }
        }

        /// <summary>
        ///     Load recently used endpoints from the file of recently used endpoints
        /// </summary>
        private void LoadEndPoints()
        {
            try
            {
                // Without a file the current collection is left as it is.
                if (File.Exists(ApplicationManagement.FilePathRecentlyUsed))
                {
                    using (Stream stream = File.Open(ApplicationManagement.FilePathRecentlyUsed, FileMode.Open, FileAccess.Read))
                    {
                        var serializer = new DataContractSerializer(typeof(ObservableCollection<EndPointDisplayItem>));
                        EndPointDisplayItems = serializer.ReadObject(stream) as ObservableCollection<EndPointDisplayItem>;
                    }

                    // Parent links and the endpoint type are set again on every loaded item, and
                    // each loaded description has its ServerCertificate cleared.
                    foreach (var item in EndPointDisplayItems)
                    {
                        item.ParentIsRecentlyUsed = true;
                        item.RecentlyUsedParent = this;
                        item.EndPoint = GetEndPointType(item.EndpointDescription);
                        item.EndpointDescription.ServerCertificate = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "RecentlyUsedDisplayItem", ex.Message, ex);
            }
        }

        /// <summary>
        ///     Save recently used endpoints in the file of recently used Endpoints
        /// </summary>
        public void SaveEndPoints()
        {
            try
            {
                // Writing nothing when only the placeholder is present keeps an existing file from
                // being overwritten by an empty list.
                if (EndPointDisplayItems.Count == 1 && EndPointDisplayItems[0].EndpointDescription == null) return;

                // Only one entry, the last and oldest, is dropped per call: with 6 entries the
                // list goes down to 5 before writing.
                if (EndPointDisplayItems.Count > 5)
                    EndPointDisplayItems.Remove(EndPointDisplayItems[EndPointDisplayItems.Count - 1]);

                if (!Directory.Exists(Path.GetDirectoryName(ApplicationManagement.FilePathRecentlyUsed)))
                    Directory.CreateDirectory(Path.GetDirectoryName(ApplicationManagement.FilePathRecentlyUsed));
                // FileMode.Create truncates an existing file, so the file always holds exactly the
                // current list.
                using (Stream stream = File.Open(ApplicationManagement.FilePathRecentlyUsed, FileMode.Create,
                    FileAccess.ReadWrite))
                {
                    var xmlWriterSettings = new XmlWriterSettings
                    {
                        Encoding = Encoding.UTF8,
                        Indent = true,
                        CloseOutput = true
                    };
                    // CloseOutput makes disposing the writer also close the stream; the outer
                    // using then disposes an already closed stream.
                    using (XmlWriter writer = XmlWriter.Create(stream, xmlWriterSettings))
                    {
                        var serializer =
                            new DataContractSerializer(typeof(ObservableCollection<EndPointDisplayItem>));
                        serializer.WriteObject(writer, EndPointDisplayItems);
                    }
                }
            }
            catch (Exception ex)
            {
                // Save errors are shown to the user in a message box, while load and add errors
                // are only logged.
                MessageBox.Show(ex.Message, "Exception", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        #endregion
    }
}
