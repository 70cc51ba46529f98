using Calrito.Opc.Client.ControlLibrary.Validation;
using Calrito.Opc.Client.Model.Implementations;
using Calrito.Opc.Client.Model.PropertyView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace Calrito.Opc.Client.Model
{
    /// <summary>
    /// The model designer import item contains the information for the model designer - which is used for importing a nodset file from the file system
    /// </summary>
    public class ModelDesignerImportItem : ModelDisplayName, IDataErrorInfo
    {
        // File extension expected for the Nodeset files.
        public static readonly string NodeSetExtensions = @"xml files (*.xml)|*.xml|All files (*.*)|*.*";

        private string path;

        private ModelDisplayName<ValidationResultType> importNodeSetNotification;

        private bool shouldImportAtLoad;

        private ObservableCollection<NodeDisplayValue> nodeSetExtentions;

        private NodesetPropertiesItem parent;

        /// <summary>
        /// Import path of the model - this can be a nodeset file path
        /// </summary>
        public string Path
        {
            get { return path; }
            set
            {
                path = value;
                if (SessionDisplayItem != null)
                {
                    SessionDisplayItem.SetSessionIsModified(this);
                }

                if (Parent != null)
                {
                    // The parent's label follows the file name, so a path of C:\models\a.xml shows
                    // the label [a.xml].
                    Parent.DisplayName = GetModelDesignerItemDisplayName();

                    // This keeps the export path in step with the import path while UseImportPath
                    // is set.
                    if (Parent.ExportItem.UseImportPath)
                    {
                        Parent.ExportItem.Path = path;
                    }
                }

                OnPropertyChanged("Path");
            }
        }

        /// <summary>
        /// supported duplicate nodes which can occur, when more than one type is defined
        /// </summary>
        public ushort HandleDuplicateNode
        {
            // Returns 0 when nothing is selected, and 0 is also the value of the first handling
            // option.
            get
            {
                if (SelectedHandleDuplicateNode == null)
                {
                    return 0;
                }
                else
                {
                    return SelectedHandleDuplicateNode.Value;
                }
            }

            private set
            {
                // A value that matches no option sets the selection to null, and the getter then
                // reports 0.
                SelectedHandleDuplicateNode = HandlingDuplicatesNodes.FirstOrDefault(n => n.Value == value);
            }
        }

        /// <summary>
        /// List of possible handling of duplicate Nodes according to the specification
        /// </summary>
        public ObservableCollection<ModelDisplayName<ushort>> HandlingDuplicatesNodes
        {
            get
            {
                if (handlingConflict == null)
                {
                    handlingConflict = new ObservableCollection<ModelDisplayName<ushort>>();
                    // The order and the numbers 0, 1 and 2 are the values written to
                    // DuplicationHandling; changing them changes how saved files are read back.
                    handlingConflict.Add(AsDuplicateNodes("HandleDuplicateNodesVersion", 0));
                    handlingConflict.Add(AsDuplicateNodes("HandleDuplicateNodesGenerateNew", 1));
                    handlingConflict.Add(AsDuplicateNodes("HandleDuplicateNodesOverwrite", 2));
                }

                return handlingConflict;
            }
        }

        private ModelDisplayName<ushort> handleDuplicateNode;
        private ObservableCollection<ModelDisplayName<ushort>> handlingConflict;
        

        /// <summary>
        /// Mode how to handle the conflict
        /// </summary>
        public ModelDisplayName<ushort> SelectedHandleDuplicateNode
        {
            get
            {
                return handleDuplicateNode;
            }
            set
            {
                handleDuplicateNode = value;

                if (SessionDisplayItem != null)
                {
                    SessionDisplayItem.SetSessionIsModified(this);
                }
                OnPropertyChanged("SelectedHandleDuplicateNode");
            }
        }

        /// <summary>
        /// Import notification from the controller
        /// </summary>
        public ModelDisplayName<ValidationResultType> ImportNodeSetNotification
        {
            get
            {
                if (importNodeSetNotification == null)
                {
                    importNodeSetNotification = new ModelDisplayName<ValidationResultType>();
                }

                return importNodeSetNotification;
            }

            set
            {
                importNodeSetNotification = value;
                OnPropertyChanged("ImportNodeSetNotification");
            }
        }

        /// <summary>
        /// Parent of the import item
        /// </summary>
        public NodesetPropertiesItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Inits a new instance of the <see cref="ModelDesignerImportItem" /> class
        /// </summary>
        public ModelDesignerImportItem()
        {
            DisplayName = "Import";

            ShouldImportAtLoad = true;
            // This runs after ShouldImportAtLoad, so new items start with importing at load
            // enabled and duplicate handling 0.
            SelectedHandleDuplicateNode = HandlingDuplicatesNodes.First();
        }

        /// <summary>
        /// TRUE if the nodeset should be imported at load
        /// </summary>
        public bool ShouldImportAtLoad
        {
            get { return shouldImportAtLoad; }
            set
            {
                if (shouldImportAtLoad != value)
                {
                    shouldImportAtLoad = value;
                    SetDirtyFlag();
                    OnPropertyChanged("ShouldImportAtLoad");
                }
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

        public ObservableCollection<NodeDisplayValue> NodeSetExtentions
        {
            get
            {
                if (nodeSetExtentions == null)
                {
                    nodeSetExtentions = new ObservableCollection<NodeDisplayValue>();
                }
                return nodeSetExtentions;
            }

            set
            {
                nodeSetExtentions = value;
                OnPropertyChanged("NodeSetExtentions");
            }
        }

        /// <summary>
        /// Get the Node extensions from the UI. Will be in XmlElement format.
        /// </summary>
        /// <returns>The extensions list.</returns>
        public XmlElement[] GetNodeSetExtensions()
        {
            List<XmlElement> extensions = new List<XmlElement>();

            foreach (NodeDisplayValue nodeDisplayValue in NodeSetExtentions)
            {
                XmlDocument tmp = new XmlDocument();
                // With no resolver, external entities and DTDs referenced in the extension text
                // are not fetched.
                tmp.XmlResolver = null;

                // Placeholder entries produce a null slot instead of being skipped, so the result
                // has the same length and order as NodeSetExtentions.
                if (nodeDisplayValue.Value == NodeDisplayValue.DisplayNullValue)
                {
                    extensions.Add(null);
                    continue;
                }

                try
                {
                    tmp.LoadXml(nodeDisplayValue.Value);
                    extensions.Add(tmp.DocumentElement);
                    continue;
                }
                catch (Exception ex)
                {
                    // Text that is not well-formed XML also produces a null slot, so positions
                    // stay aligned.
                    extensions.Add(null);
                    continue;
                }
            }

            return extensions.ToArray();
        }

        /// <summary>
        /// Tries to get a display name of the ModelDesignerItem based on the base class DisplayName if it is default NodesetPropertiesItem.ModelDesignerChild
        /// </summary>
        /// <returns>The model designer object display name based on the item type</returns>
        public string GetModelDesignerItemDisplayName()
        {
            try
            {
                // A relative path makes Uri throw, and the fallback below then wraps the whole
                // path in brackets.
                var uri = new Uri(path);
                var nodes = uri.LocalPath.Split(new string[] { "\\" }, StringSplitOptions.None);
                string nodePath = nodes[nodes.Length - 1];
                return string.IsNullOrEmpty(nodePath) ? NodesetPropertiesItem.ModelDesignerChild : String.Format("[{0}]", nodePath);
            }
            catch (Exception ex)
            {
            }

            if (!string.IsNullOrEmpty(path))
            {
                return String.Format("[{0}]", path);
            }
            return NodesetPropertiesItem.ModelDesignerChild;
        }

        /// <summary>
        /// Serialize this model designer import item to XML.
        /// </summary>
        /// <param name="writer">The used XMLWriter to serialize to XML.</param>
        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement("ImportNodeSetMethod");
            if (!string.IsNullOrEmpty(Path))
            {
                // The import path is written under the element name ExportPath, and Deserialize
                // reads that same name back, so the two must stay in step.
                writer.WriteElementString("ExportPath", Path);
            }
            writer.WriteElementString("DuplicationHandling", HandleDuplicateNode.ToString());
            writer.WriteElementString("ShouldImportAtLoad", ShouldImportAtLoad.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Deserialize an instance of this model designer import item from XML.
        /// </summary>
        /// <param name="reader">The used <see cref="XmlReader"/> to deserialize this model designer import item.</param>
        public static ModelDesignerImportItem Deserialize(XmlReader reader)
        {
            if (reader.Name == "ImportNodeSetMethod" && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                reader.ReadStartElement("ImportNodeSetMethod");
                ModelDesignerImportItem res = new ModelDesignerImportItem();
                bool readItem;
                do
                {
                    readItem = false;
                    if (reader.IsStartElement("ExportPath"))
                    {
                        res.Path = reader.ReadElementContentAsString();
                        readItem = true;
                    }

                    if (reader.IsStartElement("DuplicationHandling"))
                    {
                        // The value is cast to ushort without a range check, so 65537 becomes 1.
                        res.HandleDuplicateNode = (ushort)reader.ReadElementContentAsInt();
                        readItem = true;
                    }

                    if (reader.IsStartElement("ShouldImportAtLoad"))
                    {
                        bool parsed;
                        bool.TryParse(reader.ReadElementContentAsString(), out parsed);
                        // Because the constructor sets true and the setter ignores unchanged
                        // values, a value that fails to parse turns the flag off.
                        res.ShouldImportAtLoad = parsed;
                        readItem = true;
                    }

                    // Here the loop breaks on the end tag directly; the export item instead
                    // continues the loop after its end tag.
                    if (reader.Name == "ImportNodeSetMethod" && reader.NodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                        break;
                    }
                } while (readItem);

                return res;
            }
            return null;
        }

        /// <summary>
        /// Get the display object for the duplicate node handling
        /// </summary>
        /// <param name="text">The display text</param>
        /// <param name="value">The value</param>
        private static ModelDisplayName<ushort> AsDuplicateNodes(string text, ushort value)
        {
            ModelDisplayName<ushort> valueItem = new ModelDisplayName<ushort>();
            valueItem.DisplayName = text;
            valueItem.Value = value;

            return valueItem;
        }
    }
}
