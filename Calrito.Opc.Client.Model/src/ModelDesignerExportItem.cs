using Calrito.Opc.Client.ControlLibrary.Validation;
using Calrito.Opc.Client.Model.Implementations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace Calrito.Opc.Client.Model
{
    /// <summary>
    /// The model designer export item contains the information for the model designer - will be used in exporting a model as a nodeset file
    /// </summary>
	public class ModelDesignerExportItem : ModelDisplayName, IDataErrorInfo
    {
        // Node id of the Server_NamespaceArray variable
        private const uint ServerNamespaceArrayId = 2255;

        private ModelDisplayName<ValidationResultType> exportNodeSetNotification;

       

        //model designer export path for the information model
        private string path;

        private ObservableCollection<CheckableNamespace> namespaces;

        private List<string> namespacesCache;        //is used to store namespaces temporary

        private bool useImportPath;

        private bool shouldExportAtSave;

        private NodesetPropertiesItem parent;
        
       

        /// <summary>
        /// TRUE if the export path should be the import path
        /// </summary>
        public bool UseImportPath
        {
            get { return useImportPath; }
            set
            {
                if (useImportPath != value)
                {
                    useImportPath = value;
                    SetDirtyFlag();
                    // use the import path if it exists
                    if ((Parent != null) && (useImportPath == true))
                    {
                        // Turning the flag on copies the import path right away; later import path
                        // changes are pushed from the import item's Path setter.
                        Path = Parent.ImportItem.Path;
                    }
                    OnPropertyChanged("UseImportPath");
                }
            }
        }

        /// <summary>
        /// The export should be done AfterSave of the image
        /// </summary>
        public bool ShouldExportAtSave
        {
            get { return shouldExportAtSave; }
            set
            {
                if (shouldExportAtSave != value)
                {
                    shouldExportAtSave = value;
                    SetDirtyFlag();
                    OnPropertyChanged("ShouldExportAtSave");
                }
            }
        }

        /// <summary>
        /// Information model path
        /// </summary>
        public string Path
        {
            get { return path; }
            set
            {
                // There is no equality check here, so assigning the same value still marks the
                // session as modified and raises PropertyChanged.
                path = value;
                if(SessionDisplayItem != null)
                {
                    SessionDisplayItem.SetSessionIsModified(this);
                }
                OnPropertyChanged("Path");
            }
        }

       

        /// <summary>
        /// Namespaces in use for the model. This property will populate the view with the list of namespaces referenced in the
        /// given information model (listed below)
        /// </summary>
        public ObservableCollection<CheckableNamespace> Namespaces
        {
            get
            {
                if (namespaces != null)
                {
                    // Get the checked namespaces.
                    List<CheckableNamespace> checkedNamespaces = namespaces.Where(e => e.IsChecked).ToList();

                    // Checked names go into the cache before the collection is replaced, because
                    // the rebuild below creates new unchecked items.
                    foreach (CheckableItem checkedNamespace in checkedNamespaces)
                    {
                        // Remember to export namespaces that would otherwise be lost with the clearing.
                        if (!GetNamespacesCache().Contains(checkedNamespace.DisplayName))
                        {
                            GetNamespacesCache().Add(checkedNamespace.DisplayName);
                        }
                    }
                }

                // See if the namespaces are updated for the session.
                List<NamespaceUri> namespaceUris = GetNamespacesForSessionDisplayItem();
                // Rebuilt from the server's namespace array on every read, so each get returns a
                // new collection; checks made on the previous collection survive only through the
                // namespace cache filled above.
                namespaces = new ObservableCollection<CheckableNamespace>(namespaceUris.ConvertAll<CheckableNamespace>(AsCheckableNamespace));

                // Check other items.
                foreach (string exportingNamespace in GetNamespacesCache())
                {
                    CheckableNamespace item = namespaces.FirstOrDefault(n => n.DisplayName == exportingNamespace);
                    if (item != null)
                    {
                        // The session reference is detached while the box is re-checked,
                        // presumably so restoring a saved check does not count as a user edit,
                        // then it is attached again.
                        item.SessionDisplayItem = null;
                        item.IsChecked = true;
                        item.SessionDisplayItem = SessionDisplayItem;
                    }
                }

                // Names that were applied are removed from the cache; a namespace that the
                // current server does not expose stays cached until it can be applied.
                GetNamespacesCache().RemoveAll(n => namespaces.Any(c => c.DisplayName == n));
                return namespaces;
            }
        }

        /// <summary>
        /// Implements the IDataErrorInfo interface - checks if the path does not contains invalid char
        /// </summary>
        /// <param name="columnName"></param>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Path")
                {
                    if (!string.IsNullOrEmpty(path) && path.HasInvalidFileNameChars())
                    {
                        return string.Format("The path contains invalid characters", path);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Implement the IDataErrorInfo interface
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Get the cache for the namespaces.
        /// </summary>
        /// <returns>The cache for the namespaces.</returns>
        private List<string> GetNamespacesCache()
        {
            if (namespacesCache == null)
            {
                namespacesCache = new List<string>();
            }

            return namespacesCache;
        }

        /// <summary>
        /// Export notification from the controller
        /// </summary>
        public ModelDisplayName<ValidationResultType> ExportNodeSetNotification
        {
            get
            {
                if (exportNodeSetNotification == null)
                {
                    exportNodeSetNotification = new ModelDisplayName<ValidationResultType>();
                }

                return exportNodeSetNotification;
            }

            set
            {
                exportNodeSetNotification = value;
                OnPropertyChanged("ExportNodeSetNotification");
            }
        }

        /// <summary>
        /// Parent of the IMD item
        /// </summary>
        public NodesetPropertiesItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Initializes a new instance of the ModelDesignerExportItem class
        /// </summary>
        public ModelDesignerExportItem()
        {
            DisplayName = "Export";
        }

        /// <summary>
        /// Serialize this model designer export item to XML.
        /// </summary>
        /// <param name="writer">The used XMLWriter to serialize to XML.</param>
        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement("ExportNodeSetMethod");
            writer.WriteStartElement("Namespaces");
            // Serializing reads Namespaces, which rebuilds the list from the session; cached
            // names that the session does not expose are written as well.
            foreach (var ns in Namespaces)
            {
                if (ns.IsChecked)
                {
                    writer.WriteElementString("Namespace", ns.DisplayName);
                }
            }
            foreach (string cachedNamespace in GetNamespacesCache())
            {
                writer.WriteElementString("Namespace", cachedNamespace);
            }
            writer.WriteEndElement();
            // ExportPath is written only when a path is set, so on reload Path keeps its default
            // of null.
            if (!string.IsNullOrEmpty(Path))
            {
                writer.WriteElementString("ExportPath", Path);
            }
            writer.WriteElementString("UseImportPath", UseImportPath.ToString());
            writer.WriteElementString("ShouldExportAtSave", ShouldExportAtSave.ToString());
            writer.WriteEndElement();
        }

        public void ToggleNamespaces()
        {
            if (namespaces != null)
            {
                // If any box is unchecked, every box gets checked; only when all are already
                // checked are they all cleared.
                bool toCheck = false;

                foreach (CheckableItem checkbox in namespaces)
                {
                    if (!checkbox.IsChecked)
                    {
                        toCheck = true;
                        break;
                    }
                }

                foreach (CheckableItem checkbox in namespaces)
                {
                    checkbox.IsChecked = toCheck;
                }
            }
        }

        /// <summary>
        /// Raise the PropertyChanged event for the Namespaces property. Use when the session has changed.
        /// </summary>
        public void RefreshNamespaces()
        {
            OnPropertyChanged("Namespaces");
        }

        /// <summary>
        /// Deserialize an instance of this model designer export item from XML.
        /// </summary>
        /// <param name="reader">The used <see cref="XmlReader"/> to deserialize this model designer export item.</param>
        public static ModelDesignerExportItem Deserialize(XmlReader reader)
        {
            if (reader.Name == "ExportNodeSetMethod" && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                reader.ReadStartElement("ExportNodeSetMethod");
                ModelDesignerExportItem res = new ModelDesignerExportItem();
                bool readItem;
                // The loop reads one known element per pass and stops on the first pass that reads
                // nothing, so an unknown element ends the parse early.
                do
                {
                    readItem = false;
                    if (reader.IsStartElement("Namespaces"))
                    {
                        reader.ReadStartElement("Namespaces");
                        readItem = true;
                    }

                    if (reader.IsStartElement("Namespace"))
                    {
                        string value = reader.ReadElementContentAsString();
                        // Namespace names go only into the cache; they are matched against the
                        // server namespaces on the first read of Namespaces.
                        res.GetNamespacesCache().Add(value);
                        readItem = true;
                    }

                    if (reader.IsStartElement("ExportPath"))
                    {
                        res.Path = reader.ReadElementContentAsString();
                        readItem = true;
                    }

                    if (reader.IsStartElement("UseImportPath"))
                    {
                        bool parsed;
                        bool.TryParse(reader.ReadElementContentAsString(), out parsed);
                        // A value that fails to parse leaves parsed at false, so the flag is read
                        // as false.
                        res.UseImportPath = parsed;
                        readItem = true;
                    }

                    if (reader.IsStartElement("ShouldExportAtSave"))
                    {
                        bool parsed;
                        bool.TryParse(reader.ReadElementContentAsString(), out parsed);
                        res.ShouldExportAtSave = parsed;
                        readItem = true;
                    }

                    if (reader.Name == "Namespaces" && reader.NodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                        readItem = true;
                    }

                    if (reader.Name == "ExportNodeSetMethod" && reader.NodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                        readItem = true;
                    }
                } while (readItem);

                return res;
            }
            return null;
        }

        /// <summary>
        /// Returns the last built collection without rebuilding it; this is null until Namespaces
        /// has been read once.
        /// </summary>
        public ObservableCollection<CheckableNamespace> GetNamespaces()
        {
            return namespaces;
        }

        /// <summary>
        /// Reads the server's namespace array by node id 2255; the index in the array becomes
        /// NamespaceIndex, so entry 0 gets index 0.
        /// </summary>
        private List<NamespaceUri> GetNamespacesForSessionDisplayItem()
        {
            List<NamespaceUri> result = new List<NamespaceUri>();

            try
            {
                if (SessionDisplayItem != null && SessionDisplayItem.IsSessionConnected)
                {
                    var namespaces = SessionDisplayItem.Session.Read(new Ua.Toolkit.ReadValueId(new Ua.Toolkit.NodeId((Ua.Toolkit.ExpandedNodeId)ServerNamespaceArrayId), Ua.Toolkit.AttributeId.Value));
                    // If the value is not a string array this is null, and the loop throws; the
                    // empty catch below then hands back whatever was collected so far, which is an
                    // empty list.
                    var stringNamespaces = namespaces.Value as string[];

                    for (int i = 0; i < stringNamespaces.Length; i++)
                    {
                        string name = stringNamespaces[i];
                        result.Add(new NamespaceUri() { NamespaceIndex = i, Uri = name });
                    }
                }
                else
                {
                    return result;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Converts a namespace uri to a checkable namespace
        /// </summary>
        /// <param name="obj">namespace uri</param>
        /// <returns></returns>
        private CheckableNamespace AsCheckableNamespace(NamespaceUri obj)
        {
            CheckableNamespace item = new CheckableNamespace();
            item.DisplayName = obj.Uri;

            item.SessionDisplayItem = SessionDisplayItem;
            item.Value = obj;

            return item;
        }
    }
}
