/*
 * View model for a dialog that picks an OPC UA node id. Initialize builds a one-root address-space
 * tree from the shell's selected session, starting at StartNodeId or the Root folder. A selection
 * in that tree writes the node's id, display name and class back here. The user can also type the
 * id into NodeIdText, and Node parses it. IDataErrorInfo validation turns the OK button on or off,
 * and OK or Cancel sets the dialog result once EndEdit succeeds.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Opc.Ua;
using Calrito.Opc.Client.ControlLibrary.TreeViewLoadOnDemand;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Client;
using Calrito.Opc.Ua.Client.Nodes;

namespace Calrito.Opc.Client.ConfigurationBrowse
{
    public class NodeIdPickerViewModel : BaseViewModel, INodeIdPickerViewModel, IDataErrorInfo
    {
        private AddressSpaceViewModel _addressSpaceViewModel;
        private string _nodeIdText;
        private DelegateCommand<object> _okCommand;
        private DelegateCommand<object> _cancelCommand;
        private bool _isOkButtonEnabled;

        public AddressSpaceViewModel AddressSpaceViewModel
        {
            get
            {
                return this._addressSpaceViewModel;
            }
            set
            {
                this._addressSpaceViewModel = value;
                this.OnPropertyChanged("AddressSpaceViewModel");
            }
        }

        /// <summary>
        /// Set this before Initialize to choose where browsing starts. Null or ns=0;i=0 falls back
        /// to the Root folder.
        /// </summary>
        public NodeId StartNodeId { get; set; }

        /// <summary>
        /// Parsed again from NodeIdText on every read. Blank text gives the null node id ns=0;i=0,
        /// not null.
        /// </summary>
        public NodeId Node
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.NodeIdText))
                {
                    return new NodeId(0);
                }

                return new NodeId(this.NodeIdText);
            }
        }

        /// <summary>
        /// Both are filled only by tree selection, so typing an id by hand leaves them at the last
        /// selected node's values.
        /// </summary>
        public LocalizedText DisplayName { get; set; }
        public NodeClass NodeClass { get; set; }

        public string NodeIdText
        {
            get
            {
                return this._nodeIdText;
            }
            set
            {
                this._nodeIdText = value;
                this.OnPropertyChanged("NodeIdText");
            }
        }

        public bool IsOkButtonEnabled
        {
            get
            {
                return this._isOkButtonEnabled;
            }
            set
            {
                this._isOkButtonEnabled = value;
                this.OnPropertyChanged("IsOkButtonEnabled");
            }
        }

        /// <summary>
        /// Copy of the session's browse settings made in Initialize; null until then.
        /// </summary>
        public BrowseDescriptionEx BrowseOptions { get; set; }

        /// <summary>
        /// Used as validation, with a side effect. Every query first turns OK on, and only a blank
        /// NodeIdText turns it off again, so the button state follows the last column queried. No
        /// error text is ever returned.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                this.IsOkButtonEnabled = true;

                if ("NodeIdText" == columnName)
                {
                    if (string.IsNullOrWhiteSpace(this.NodeIdText))
                    {
                        this.IsOkButtonEnabled = false;
                    }
                }

                return null;
            }
        }

        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        public ICommand OkCommand
        {
            get
            {
                if (object.ReferenceEquals(this._okCommand, null))
                {
                    this._okCommand = new DelegateCommand<object>(this.ExecuteOkCommand);
                }

                return this._okCommand;
            }
        }

        /// <summary>
        /// Leaves AddressSpaceViewModel unset when there is no selected session or the start node
        /// can't be read, so the view gets no tree.
        /// </summary>
        public void Initialize(IShellViewModel shellViewModel)
        {
            if (shellViewModel.ProjectStructure == null ||
                shellViewModel.ProjectStructure.SelectedSession == null)
            {
                return;
            }

            if ((this.StartNodeId == null) || this.StartNodeId.Equals(new NodeId(0)))
            {
                this.StartNodeId = new NodeId(Objects.RootFolder, 0);
            }

            var session = shellViewModel.ProjectStructure.SelectedSession.Session;

            // Copies the six browse settings into a new object, which then becomes the browse
            // description of the display item's session.
            this.BrowseOptions = new BrowseDescriptionEx();
            this.BrowseOptions.BrowseDirection = session.BrowseDescription.BrowseDirection;
            this.BrowseOptions.MaxReferencesReturned = session.BrowseDescription.MaxReferencesReturned;
            this.BrowseOptions.IncludeSubtypes = session.BrowseDescription.IncludeSubtypes;
            this.BrowseOptions.ContinueUntilDone = session.BrowseDescription.ContinueUntilDone;
            this.BrowseOptions.NodeClassMask = session.BrowseDescription.NodeClassMask;
            this.BrowseOptions.ReferenceTypeId = session.BrowseDescription.ReferenceTypeId;

            var sessionDisplayItem = new SessionDisplayItem(session);
            sessionDisplayItem.AddressSpaceNodes = new ObservableCollection<ReferenceDescriptionDisplayItem>();
            sessionDisplayItem.Session.BrowseDescription = this.BrowseOptions;

            // get start node
            BaseNode startNode = null;
            // Any exception from ReadNode is swallowed. It ends up the same as a missing node:
            // Initialize just returns.
            try
            {
                startNode = session.ReadNode(this.StartNodeId);
            }
            catch
            {
            }

            if (startNode == null)
            {
                return;
            }

            // define start node reference description
            var startNodeReference = new ReferenceDescription();
            // Builds a reference description by hand because the start node is read directly
            // rather than reached through a browse. IsForward is set to true.
            startNodeReference.NodeId = new ExpandedNodeId(this.StartNodeId);
            startNodeReference.DisplayName = startNode.DisplayName;
            startNodeReference.BrowseName = startNode.BrowseName;
            startNodeReference.NodeClass = startNode.NodeClass;
            startNodeReference.IsForward = true;
            var rootNode = new ReferenceDescriptionDisplayItem(null, new ReferenceDescriptionEx(startNodeReference), sessionDisplayItem, false);
            rootNode.IsSelected = true;

            sessionDisplayItem.AddressSpaceNodes.Add(rootNode);

            // expand and select start node
            if (sessionDisplayItem.AddressSpaceNodes.Count > 0)
            {
                sessionDisplayItem.AddressSpaceNodes[0].IsExpanded = true;
            }

            // Built into the field first, so the toolbar and event handler are wired before the
            // property setter raises PropertyChanged.
            this._addressSpaceViewModel = new AddressSpaceViewModel
            {
                ProjectStructure = shellViewModel.ProjectStructure,
                BusySpinnerControlService = shellViewModel.BusySpinnerControlService,
                ShellViewModel = shellViewModel,
                SessionDisplayItem = sessionDisplayItem,
            };

            this._addressSpaceViewModel.Toolbar = new BrowseToolbar { Parent = this._addressSpaceViewModel };
            this._addressSpaceViewModel.SelectedNodeChanged += this.AddressSpaceViewModelSelectedNodeChangedHandler;
            this.AddressSpaceViewModel = this._addressSpaceViewModel;
        }

        /// <summary>
        /// Null selections are ignored, so the previous id stays in the text box.
        /// </summary>
        private void AddressSpaceViewModelSelectedNodeChangedHandler(ReferenceDescriptionDisplayItem obj)
        {
            if (null == obj)
            {
                return;
            }

            // Rebuilds a plain NodeId from the identifier and namespace index, which drops any
            // namespace URI or server index. For example, identifier "Pump1" in namespace 2
            // becomes "ns=2;s=Pump1". Setting NodeIdText raises its change notification.
            this.NodeIdText = new NodeId(
                obj.ReferenceDescription.NodeId.Identifier,
                obj.ReferenceDescription.NodeId.NamespaceIndex).ToString();

            this.DisplayName = obj.ReferenceDescription.DisplayName;
            this.NodeClass = obj.NodeClass;
        }


        private void ExecuteOkCommand(object argument)
        {
            // Closes with a true result only after EndEdit succeeds; otherwise the dialog stays
            // open.
            if (this.EndEdit())
            {
                this.ShowDialogResult = true;
                this.RequestCloseViews();
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (object.ReferenceEquals(this._cancelCommand, null))
                {
                    this._cancelCommand = new DelegateCommand<object>(this.ExecuteCancelCommand);
                }

                return this._cancelCommand;
            }
        }

        private void ExecuteCancelCommand(object argument)
        {
            // Same EndEdit gate as OK, but the dialog result is false.
            if (this.EndEdit())
            {
                this.ShowDialogResult = false;
                this.RequestCloseViews();
            }
        }
    }
}
