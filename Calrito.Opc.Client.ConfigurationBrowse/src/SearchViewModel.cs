/*
 * View model for a node search dialog. A static table maps standard OPC UA browse names to their
 * well-known node ids. Each instance copies that table, sorted by name. Assigning a
 * SessionDisplayItem adds every node already loaded in that session's tree. Choosing an item, or
 * typing, fills the session's SearchNodeId, and OK is enabled only while that string is non-empty.
 */
using Microsoft.Practices.Prism.Commands;
using Opc.Ua;
using Calrito.Opc.Client.ConfigurationBrowse.Resources;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Calrito.Opc.Client.ConfigurationBrowse
{
    public class SearchViewModel : BaseViewModel, ISearchViewModel
    {
        private DelegateCommand<object> _okCommand;
        private ICommand _cancelCommand;

        private List<SearchDisplayItem> _items;

        /// <summary>
        /// Built once per process by the static constructor and shared by all instances, which only
        /// copy it.
        /// </summary>
        private static List<SearchDisplayItem> _defaultItems;

        private SessionDisplayItem _sessionDisplayItem;

        private SearchDisplayItem _selectedItem;

        static SearchViewModel()
        {
            // Build unpopulated default table
            _defaultItems = new List<SearchDisplayItem>();

            // Reflection reads each public static string in BrowseNames. Its field name is then
            // looked up in the node-id classes.
            FieldInfo[] fields = typeof(BrowseNames).GetFields(BindingFlags.Public | BindingFlags.Static);

            // The order of these types matters. The loop stops at the first class with a field of
            // the same name, so a name that exists as both an object id and a variable id takes
            // the object id. Names found in no class are skipped.
            var types = new Type[] { typeof(ObjectIds), typeof(VariableIds), typeof(ObjectTypeIds), typeof(VariableTypeIds), typeof(DataTypeIds), typeof(ReferenceTypeIds), typeof(MethodIds) };

            foreach (FieldInfo infoField in fields)
            {
                string fieldName = infoField.Name;
                foreach (var type in types)
                {
                    FieldInfo fieldTypeInfo = type.GetField(fieldName);

                    if (fieldTypeInfo != null)
                    {
                        // A field that is not a NodeId yields null here. The NodeId is then stored
                        // into the ExpandedNodeId property by implicit conversion.
                        var value = fieldTypeInfo.GetValue(null) as NodeId;

                        _defaultItems.Add(new SearchDisplayItem { BrowseName = infoField.GetValue(null) as string, NodeId = value });
                        break;
                    }
                }
            }
        }

        public SearchViewModel()
        {
            this.Title = ResConfigurationBrowse.SearchViewTitle;

            this._items = new List<SearchDisplayItem>();
            this._items.AddRange(_defaultItems);

            // Sorted by BrowseName. Session nodes added later are appended after this sorted
            // block.
            this._items = this._items.Distinct().OrderBy(t => t.BrowseName).ToList();
        }

        public SessionDisplayItem SessionDisplayItem
        {
            get
            {
                return this._sessionDisplayItem;
            }

            set
            {
                // Runs only when a different instance is assigned. Each new session adds its
                // loaded nodes to the same list, and earlier entries are not removed.
                if (!object.ReferenceEquals(this._sessionDisplayItem, value))
                {
                    this._sessionDisplayItem = value;

                    // add node to search in all nodes, too
                    foreach (ReferenceDescriptionDisplayItem item in this._sessionDisplayItem.BrowseNodes)
                    {
                        this.PopulateSearchItems(item);
                    }

                    // Items is a plain List whose reference doesn't change, so this notification
                    // is what makes bindings read the added entries again.
                    this.OnPropertyChanged("SearchNodeId");
                    this.OnPropertyChanged("Items");
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string SearchNodeId
        {
            get
            {
                // Stored on the session display item rather than here, so it is null without a
                // session and the setter does nothing until one is assigned.
                return this._sessionDisplayItem?.SearchNodeId;
            }

            set
            {
                // Typing clears the selection through the field rather than the property, so the
                // selection setter can't overwrite the typed text.
                if (this._sessionDisplayItem != null)
                {
                    this._sessionDisplayItem.SearchNodeId = value;
                    this.OnPropertyChanged("SearchNodeId");
                    this.OkCommand.RaiseCanExecuteChanged();

                    // deselect
                    this._selectedItem = null;
                    this.OnPropertyChanged("SelectedItem");
                }
            }
        }

        public List<SearchDisplayItem> Items
        {
            get { return this._items; }
        }

        public SearchDisplayItem SelectedItem
        {
            get
            {
                return this._selectedItem;
            }

            set
            {
                this._selectedItem = value;
                this.OnPropertyChanged("SelectedItem");

                if (this._selectedItem != null)
                {
                    // Maps the item's expanded id through the session's namespace table to a local
                    // NodeId string. It writes the session value directly, which keeps the
                    // selection that clearing through the SearchNodeId setter would drop.
                    if (this._sessionDisplayItem != null)
                    {
                        // fill Search Node id
                        var nodeId = ExpandedNodeId.ToNodeId(this._selectedItem.NodeId, this._sessionDisplayItem.Session.CoreSession.NamespaceUris);

                        var nodeString = nodeId.ToString();

                        this._sessionDisplayItem.SearchNodeId = nodeString;
                        this.OnPropertyChanged("SearchNodeId");
                        this.OkCommand.RaiseCanExecuteChanged();
                    }
                }
            }
        }


        /// <summary>
        /// No validation: every column is reported as valid.
        /// </summary>
        public string this[string columnName]
        {
            get { return null; }
        }

        public string Error
        {
            get { return string.Empty; }
        }

        public DelegateCommand<object> OkCommand
        {
            get
            {
                if (this._okCommand == null)
                {
                    this._okCommand = new DelegateCommand<object>(this.ExecuteOkCommand, this.CanExecuteOkCommand);
                }

                return this._okCommand;
            }
        }

        private void ExecuteOkCommand(object argument)
        {
            this.ShowDialogResult = true;

            this.RequestCloseViews();
        }

        /// <summary>
        /// Bound to RaiseCanExecuteChanged calls wherever SearchNodeId can change: assigning a
        /// session, typing or selecting.
        /// </summary>
        private bool CanExecuteOkCommand(object argument)
        {
            return !string.IsNullOrEmpty(this.SearchNodeId);
        }


        public ICommand CancelCommand
        {
            get
            {
                if (this._cancelCommand == null)
                {
                    this._cancelCommand = new DelegateCommand<object>(this.ExecuteCancelCommand);
                }

                return this._cancelCommand;
            }
        }

        private void ExecuteCancelCommand(object argument)
        {
            if (this.EndEdit())
            {
                this.ShowDialogResult = false;
                this.RequestCloseViews();
            }
        }

        /// <summary>
        /// Depth-first walk: the node is added before its descendants. BrowseName may be null, in
        /// which case the item's name is null.
        /// </summary>
        private void PopulateSearchItems(ReferenceDescriptionDisplayItem referenceDescriptionDisplayItem)
        {
            this._items.Add(new SearchDisplayItem
            {
                BrowseName = referenceDescriptionDisplayItem.BrowseName?.ToString(),
                NodeId = referenceDescriptionDisplayItem.ReferenceDescription.NodeId,
                ReferenceItem = referenceDescriptionDisplayItem,
            });

            // Descends only into subtrees whose children are already loaded, so nodes not yet
            // browsed are never fetched or listed.
            if (!referenceDescriptionDisplayItem.HasNoChildrenLoaded)
            {
                foreach (ReferenceDescriptionDisplayItem item in referenceDescriptionDisplayItem.Children)
                {
                    this.PopulateSearchItems(item);
                }
            }
        }
    }

    /// <summary>
    /// One search row. ReferenceItem is set only for nodes taken from a session tree, and is null
    /// for standard table entries.
    /// </summary>
    public class SearchDisplayItem
    {
        public string BrowseName { get; set; }
        public ExpandedNodeId NodeId { get; set; }

        public ReferenceDescriptionDisplayItem ReferenceItem { get; set; }

        /// <summary>
        /// Shows the name with the id, for example "Pump (ns=2;s=Pump)".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1})", BrowseName, NodeId);
        }

        /// <summary>
        /// Two rows are equal when their BrowseName strings and NodeId values compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as SearchDisplayItem;

            return other != null && other.BrowseName == this.BrowseName && other.NodeId == this.NodeId;
        }
    }
}
