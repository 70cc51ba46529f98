/*
 * Drives a properties panel that follows the selection in the project tree and switches its
 * content by what is selected. Initialize must run first: it hooks the tree's SelectionChanged and
 * the monitored-item state event, creates BaseMonitoredItems with its change handler, and wires
 * both BackgroundWorkers. When the selection changes, the handler clears the single-item display
 * items and picks a panel mode from the count and kinds of selected items. Several monitored items
 * fill BaseMonitoredItems, whose change handler works out which settings they share. One reference
 * item triggers a background node read, and its completion builds a display item by node class and
 * feeds Source, InstanceType and the attribute lists.
 */
using Microsoft.Practices.Prism.Commands;
using Infragistics.Windows.DataPresenter.Events;
using Opc.Ua;
using Calrito.Opc.Client.ControlLibrary;
using Calrito.Opc.Client.ControlLibrary.Validation;
using Calrito.Opc.Client.Converters;
using Calrito.Opc.Client.Interfaces.Services.DialogService;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Interfaces;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.Model.PropertyView;
using Calrito.Opc.Client.Model.PropertyView.ConfigurationItems;
using Calrito.Opc.Client.Properties.ComponentModel;
using Calrito.Opc.Client.Properties.Data;
using Calrito.Opc.Client.Services;
using Calrito.Opc.Client.UIModel.AdvancedCollections;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Client.UIModel.ViewModel;
using Calrito.Opc.Client.UIModel.ViewModel.Helpers;
using Calrito.Opc.Ua.Client;
using Calrito.Opc.Ua.Client.Nodes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using Commands = Calrito.Opc.Client.Model.ProjectCommands;
using PropRes = Calrito.Opc.Client.Properties.Resources.ResProperties;

namespace Calrito.Opc.Client.Properties
{
    public partial class PropertiesViewModel : BaseToolViewModel, IPropertiesViewModel
    {
        /// <summary>
        /// Help topic id given to HelpTopicId in the constructor.
        /// </summary>
        const string _helpTopic = "Reading";

        private const string BaseEventTypeString = "BaseEventType";
        private const int BaseEventTypeNodeId = 2041;

        private NodeDisplayValue _lastSelectedNodeDisplay;
        private IDialogService _dialogService;
        /// <summary>
        /// Runs backgroundWorker_DoWork with _backgroundWorker_RunWorkerCompleted; created and
        /// wired in Initialize.
        /// </summary>
        private BackgroundWorker _backgroundWorker;
        private ProjectStructure _projectStructure;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Runs backgroundWorkerSession_DoWork with _backgroundWorkerSession_RunWorkerCompleted;
        /// created and wired in Initialize.
        /// </summary>
        private BackgroundWorker _backgroundWorkerSession;
        private BackgroundWorker _waitingWorker;
        /// <summary>
        /// Both revised flags are reset to false each time BaseMonitoredItems is recomputed.
        /// </summary>
        private bool _isRevisedSampling;
        private bool _isRevisedQueueSize;
        private bool _backgroundWorkerSessionBusy;
        private bool _isUpdatingUser;
        private string _userNamePassword;
        private bool _userUpdatesuccessfull;
        private bool _sessionValidationSuccessfull;
        private string _urlObject;
        private string _endpointDiscoveryUrl;
        private EventFilterDisplayItem _selectedEventTypeFilter;
        private DelegateCommand<object> _selectFilePathCommand;
        private DelegateCommand<object> _browseRefreshCommand;
        private DelegateCommand<object> _readCommand;
        private DelegateCommand<object> _writeCommand;
        private DelegateCommand<object> _browseReadCommand;
        private DelegateCommand<object> _addNewItemCommand;
        private DelegateCommand<object> _removeItemCommand;
        private DelegateCommand<object> _callCommand;
        private DelegateCommand<object> _browseCallCommand;
        private DelegateCommand<object> _argumentsResetCommand;
        private DelegateCommand<object> _validateSessionCommand;
        private DelegateCommand<object> _applyEventFilterCommand;
        private DelegateCommand<object> _openValuesLogViewCommand;
        private DelegateCommand<object> _updateUserCommand;
        private bool _lastWasMultiple;
        private object _source;
        private string _instanceType;
        private string _instanceName;
        private ShowProperties _showPropertiesVisible;
        private string _errorMessage;
        private NodeDisplayValueModel _nodeDisplayValueModel;
        private NodeDisplayValueModel _inputArgumentsModel;
        private NodeDisplayValueModel _outputArgumentsModel;
        private object _dataContextProperties;
        private SubscriptionDisplayItem _subscriptionDisplayItem;
        private SessionDisplayItem _sessionDisplayItem;
        private MonitoredItemDisplayItem _monitoredItemDisplayItem;
        private EventItemDisplayItem _eventItemDisplayItem;
        private MethodDisplayItem _methodDisplayItem;
        private ValuesLogDisplayItem _valuesLogDisplayItem;
        private EventsLogDisplayItem _eventsLogDisplayItem;
        private object _selectedItem;
        /// <summary>
        /// These hold the value shared by all items in BaseMonitoredItems, or null when the items
        /// differ; BaseMonitoredItems_CollectionChanged fills them.
        /// </summary>
        private int? _multipleSamplingInterval;
        private uint? _multipleQueueSize;
        private bool? _multipleDiscard;
        private bool? _multipleValueChanges;
        private ClientSession _sessionAPI;
        private EndpointDescriptionEx _selectedEndpointDescription;
        private IList<EndpointDescriptionEx> _endPoints;
        private ValidationStates _canValidate;
        private string _validationTlt;
        private ValueRankModelDisplayName _selectedValueRank;
        private ObservableCollection<NodeDisplayValue> _methodCallObjectId;
        private ModelDisplayName<ValidationResultType> _methodWriteCallNotification;
        private ObservableCollection<NodeDisplayValue> _value;
        private ICommand _selectDataTypeCommand;
        private const string AddRemoveArgumentsMessage = "Arguments has been changed.\nWrite must be executed before call operation.";
        private IShellViewModel _shellViewModel;
        private Array _accessRestrictions;
        private ObservableCollection<CheckableUint> _writeMasks;
        private ObservableCollection<CheckableUint> _eventNotifiers;
        private ObservableCollection<string> _locales;
        private NodeClass _nodeType;
        private PropertiesModelBase _knownAttributesSource;
        private PropertiesModelBase _knownAttributesSourceCopy;
        private string _writeMaskValue;
        private string _eventNotifierValue;
        private string _accessLevelValue;
        private ObservableCollection<CheckableUint> _accessLevels;
        private string _minSamplingIntervalValue;
        private DelegateCommand<string> _modifyAttributesCommand;
        private ObservableCollection<ReferenceInfo> _allReferences;
        private ObservableCollection<NodeDisplayValue> _commonAttributes;
        private ObservableCollection<NodeDisplayValue> _objectAttributes;
        private ObservableCollection<NodeDisplayValue> _methodAttributes;
        private ObservableCollection<NodeDisplayValue> _variableAttributes;
        private ValidationResultType _applyChangesValidationResult;
        private string _applyChangesMessage;
        private List<KeyValuePair<string, string>> _applyChangesNotifications;
        private ObservableCollection<ValueRankModelDisplayName> _valueRanks;
        private ObservableCollection<NodeDisplayValue> _objectTypeAttributes;
        private ObservableCollection<NodeDisplayValue> _dataTypeAttributes;
        private ObservableCollection<NodeDisplayValue> _variableTypeAttributes;
        private ObservableCollection<NodeDisplayValue> _referenceTypeAttributes;
        private ObservableCollection<NodeDisplayValue> _viewAttributes;
        private PropertiesPropertyCreator _creator;
        private ModelDisplayName _resultCode;
        private ModelDisplayName _lastCallTime;
        /// <summary>
        /// Worker of the latest reference read; it is cancelled when another reference is
        /// displayed, before a new one is made.
        /// </summary>
        private IBackgroundWorkerService _displayReferenceDisplayItemPropertiesWorker;
        private bool _automaticallyExpandProperties = true;
        private bool _showDescription = true;
        public ObservableCollection<EventFilterDisplayItem> _eventTypesAndFieldsTree = new ObservableCollection<EventFilterDisplayItem>();
        private ObservableCollection<EventFilterDisplayItem> _eventTypesTree = new ObservableCollection<EventFilterDisplayItem>();

        /// <summary>
        /// Sets the tool window's title, name and help topic; all wiring happens later in
        /// Initialize.
        /// </summary>
        public PropertiesViewModel()
        {
            this.Title = PropRes.TitleProperties;
            this.Name = PropertiesKey;
            this.HelpTopicId = _helpTopic;
        }

        /// <summary>
        /// Gets or sets the RequestModifyAttributes method.
        /// </summary>
        public Action<string, PropertiesModelBase, Action<List<KeyValuePair<string, string>>>> RequestModifyAttributes { get; set; }

        /// <summary>
        /// Implements the Initialize method.
        /// </summary>
        public override void Initialize()
        {
            // The selection handler must be hooked before the panel can react to the tree at all.
            ProjectStructure.SelectionChanged += _projectStructure_SelectionChanged;
            
            // The change handler is attached right after creation, so every ReplaceAllWithRange on
            // this collection recomputes the shared multi-item values.
            BaseMonitoredItems = new ObservableCollectionAdv<BaseMonitoredItemDisplayItem>();
            BaseMonitoredItems.CollectionChanged += BaseMonitoredItems_CollectionChanged;

            // A state change of a monitored item runs the read command with the event's sender as
            // its parameter.
            ProjectCommands.MonitoredItemStateChanged += ProjectCommandsOnMonitoredItemStateChanged;

            // The general worker is created once and reused; its DoWork and completion handlers
            // are attached only here.
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;

            // The session worker gets its own instance, so a session job and a general job have
            // separate handlers and completion paths.
            _backgroundWorkerSession = new BackgroundWorker();
            _backgroundWorkerSession.DoWork += backgroundWorkerSession_DoWork;
            _backgroundWorkerSession.RunWorkerCompleted += _backgroundWorkerSession_RunWorkerCompleted;
        }

        /// <summary>
        /// Sets the attributed objects to initial state or to fully functional.
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        public void SetAttributesSelectedItemChanged(NodeDisplayValue oldValue, NodeDisplayValue newValue)
        {
            // A row showing a bad status keeps its content, and because this return comes first,
            // the previous row is not switched back either.
            if (newValue != null && newValue.ValueContent is BadStatusCodeLabelValue)
            {
                return;
            }
     
            // The row losing the selection goes back to a LabelValue.
            if (oldValue != null)
            {
                oldValue.ValueContent = new LabelValue(oldValue);
            }
            if (newValue != null)
            {
                // Every selected row starts as a TextValue; the following checks are separate ifs,
                // so the last matching one sets the final editor kind.
                newValue.ValueContent = new TextValue(newValue);
                
                // Names are compared exactly, so a row named "value rank" keeps the TextValue.
                if (newValue.Name == "Value Rank")
                {
                    newValue.ValueContent = new ComboValue(newValue);
                }
                if (newValue.Name == "Access Restrictions")
                {
                    newValue.ValueContent = new ComboAccessRestrictions(newValue);
                }
                if (newValue.Name == "Locale")
                {
                    newValue.ValueContent = new ComboLocales(newValue);
                }
                if (newValue.Name == "Event Notifier")
                {
                    newValue.ValueContent = new ComboEventNotifiers(newValue);
                }
                if (newValue.Name == "Write Mask")
                {
                    newValue.ValueContent = new ComboWriteMask(newValue);
                }
                // All five boolean attribute rows share the check-box editor.
                if (newValue.Name == "Executable" || newValue.Name == "Historizing" || newValue.Name == "Is Abstract"    
                    || newValue.Name == "Symmetric" || newValue.Name == "Contains No Loops")
                {
                    newValue.ValueContent = new CheckBoxValue(newValue);
                }
                // Read-only Role Permissions rows stay as TextValue; Array Dimensions below gets
                // add/remove without an IsReadOnly check.
                if (newValue.Name == "Role Permissions" && !newValue.IsReadOnly)
                {
                    newValue.ValueContent = new AddRemoveValue(newValue);
                }
                if (newValue.Name == "Array Dimensions")
                {
                    newValue.ValueContent = new AddRemoveValue(newValue);
                }
                if (newValue.Name == "Access Level")
                {
                    newValue.ValueContent = new ComboAccessLevel(newValue);
                }
                // Unlike the checks above, this uses StartsWith, so any name beginning with "Data
                // Type" gets the picker; Name must not be null here.
                if (newValue.Name.StartsWith("Data Type"))
                {
                    newValue.ValueContent = new DataTypePickerValue(newValue);
                }
            }
        }
        #region Monitored items in properties view

        private void BaseMonitoredItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // On an empty collection nothing is recomputed and no change is raised, so the
            // previous shared values stay.
            if (BaseMonitoredItems.Count > 0)
            {
                // Each value starts from the first item and becomes null at the first difference;
                // for sampling intervals 100, 100, 250 it stays 100 twice, then turns null and
                // stays null.
                _multipleDiscard = BaseMonitoredItems[0].DiscardOldest;
                _isRevisedSampling = false;
                _multipleSamplingInterval = BaseMonitoredItems[0].SamplingInterval;
                _isRevisedQueueSize = false;
                _multipleQueueSize = BaseMonitoredItems[0].QueueSize;
                
                foreach (BaseMonitoredItemDisplayItem item in BaseMonitoredItems)
                {
                    if (_multipleDiscard != item.DiscardOldest)
                    {
                        _multipleDiscard = null;
                    }
                    if (_multipleSamplingInterval != item.SamplingInterval)
                    {
                        _multipleSamplingInterval = null;
                    }
                    if (_multipleQueueSize != item.QueueSize) 
                    {
                        _multipleQueueSize = null;
                    }
                    // Once all three values are null no later item can change them, so the loop
                    // stops early.
                    if (_multipleDiscard == null && _multipleSamplingInterval == null && _multipleQueueSize == null)
                    {
                        break;
                    }
                }

                // The backing fields were set directly, so bindings are told by name.
                OnPropertyChanged("MultipleDiscardAll");
                OnPropertyChanged("MultipleSamplingInterval");
                OnPropertyChanged("MultipleQueueSize");

                // Value collection is worked out only when no item is an event item; the casts
                // below then need every item to be a MonitoredItemDisplayItem.
                if (BaseMonitoredItems.FirstOrDefault(t => t is EventItemDisplayItem) == null)
                {
                    _multipleValueChanges = ((MonitoredItemDisplayItem)BaseMonitoredItems[0]).IsCollectingValues;
                    foreach (MonitoredItemDisplayItem item in BaseMonitoredItems)
                    {
                        if (_multipleValueChanges != item.IsCollectingValues)
                        {
                            _multipleValueChanges = null;
                            break;
                        }
                    }
                }
                // Raised in both cases; with event items present, _multipleValueChanges keeps its
                // previous value.
                OnPropertyChanged("MultipleValueChanges");

            }
        }

        /// <summary>
        /// The sender of the state change is passed on as the read command's parameter.
        /// </summary>
        private void ProjectCommandsOnMonitoredItemStateChanged(object sender, EventArgs eventArgs)
        {
            ExecuteReadCommand(sender);
        }

        #endregion

        #region ProjectStructure

        /// <summary>
        /// Handles the SelectionChanged event of the ProjectStructure control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _projectStructure_SelectionChanged(object sender, EventArgs e)
        {
            // Selection changes raised by this view model itself are ignored, so the panel keeps
            // its current state and the write command is not re-evaluated.
            if (sender == this)
            {
                return;
            }
            // The single-item display items are cleared first so that no branch below shows stale
            // data.
            SessionDisplayItem = null;
            SubscriptionDisplayItem = null;
            MonitoredItemDisplayItem = null;
            ValuesLogDisplayItem = null;
            EventsLogDisplayItem = null;

            // The order of checks decides the mode: any method hides the panel, then the first
            // item's type picks a log list, then any event item wins over monitored items; for
            // [MonitoredItem, EventItem] the event list is shown. If nothing matches, the mode is
            // unchanged.
            if (ProjectStructure.SelectedItems.Count > 1)
            {
                if (ProjectStructure.SelectedItems.FirstOrDefault(t => t is MethodDisplayItem) != null)
                {
                    ShowPropertiesVisible = ShowProperties.None; 
                }
                else if (ProjectStructure.SelectedItems[0] is ValuesLogDisplayItem)
                {
                    ShowPropertiesVisible = ShowProperties.ValuesLogsList;
                    InitializeValuesLogDisplayItemList(ProjectStructure.SelectedItems);
                }
                else if (ProjectStructure.SelectedItems[0] is EventsLogDisplayItem)
                {
                    ShowPropertiesVisible = ShowProperties.EventsLogsList;
                    InitializeEventsLogDisplayItemList(ProjectStructure.SelectedItems);
                }
                else if (ProjectStructure.SelectedItems.FirstOrDefault(t => t is EventItemDisplayItem) != null)
                {
                    ShowPropertiesVisible = ShowProperties.EventMultipleMonitoredItemList;
                    // Only the monitored and event items of the selection are shown.
                    BaseMonitoredItems.ReplaceAllWithRange(ProjectStructure.SelectedItems.OfType<BaseMonitoredItemDisplayItem>());
                }
                else if (ProjectStructure.SelectedItems[0] is MonitoredItemDisplayItem)
                {
                    ShowPropertiesVisible = ShowProperties.MonitoredItemList;
                    // This branch loads BaseMonitoredItems from SelectedMonitoredItems, while the
                    // event branch above filters SelectedItems by type.
                    BaseMonitoredItems.ReplaceAllWithRange(ProjectStructure.SelectedMonitoredItems);
                    InitializeMonitoredValueFromDADisplayItems(false);
                }
            }
            else if (ProjectStructure.SelectedItems.Count == 1)
            {
                // One reference item is read from the server in the background; the panel mode is
                // set to Node before the read completes.
                if (ProjectStructure.SelectedItems[0] is ReferenceDescriptionDisplayItem)
                {
                    ShowPropertiesVisible = ShowProperties.Node;
                    DisplayReferenceDisplayItemProperties(
                        (ReferenceDescriptionDisplayItem)ProjectStructure.SelectedItems[0]);
                    
                }
                else
                {
                    // Any other single item is bound directly; DataContextProperties sets the panel
                    // mode of its kind.
                    this.DataContextProperties = ProjectStructure.SelectedItems[0];                    
                }
            }
            else if (ProjectStructure.SelectedItems.Count == 0)
            {
                // An empty selection hides the panel but leaves BaseMonitoredItems as it was.
                ShowPropertiesVisible = ShowProperties.None;
            }
            // The write command's enabled state is re-evaluated after every selection change that
            // is handled.
            RaiseCanExecuteChangedCommand(this.WriteCommand);
        }
        
        #endregion
        #region ReferenceDescription

        /// <summary>
        /// Displays the reference display item properties.
        /// </summary>
        /// <param name="selectedItem">The selected item.</param>
        private void DisplayReferenceDisplayItemProperties(ReferenceDescriptionDisplayItem selectedItem)
        {
            // Log source name used for the ReadNode trace entry.
            const string objId = "PropertiesViewModel.DisplayReferenceDisplayItemProperties";
            
            // Cancels the previous read so that an earlier selection is not still being read when
            // a new worker starts.
            if (_displayReferenceDisplayItemPropertiesWorker != null)
            {
                _displayReferenceDisplayItemPropertiesWorker.Cancel();
            }

            // The apply, call and value state is cleared before the null check, so a null
            // selection still empties these fields.
            ApplyChangesMessage = string.Empty;
            ApplyChangesValidationResult = ValidationResultType.NoAction;

            this.OnPropertyChanged("HeaderText");
            MethodWriteCallNotification = null;
            ResultCode = null;
            LastCallTime = null;

            Value = null;

            // With no item, no worker is started and the panel mode is left as is.
            if (selectedItem == null)
            {
                return;
            }

            // A new worker is made for each displayed reference rather than reusing the cancelled
            // one.
            _displayReferenceDisplayItemPropertiesWorker = BackgroundWorkerService.Instance.NewInstance();
            _displayReferenceDisplayItemPropertiesWorker.Initialize(true, false);

            _displayReferenceDisplayItemPropertiesWorker.DoWork = w =>
            {
                BaseNode resultNode = null;

                // The node is read only when the item is not processing and a selected session is
                // connected; otherwise the result stays null and completion sets the panel to
                // None.
                if (!selectedItem.IsProcessing)
                {
                    if (ProjectStructure.SelectedSession != null)
                    {
                        if (ProjectStructure.SelectedSession.IsSessionConnected)
                        {
                            // Only the identifier and namespace index of the reference's node id
                            // are copied into the NodeId that is read.
                            var thisNodeId = new NodeId(selectedItem.ReferenceDescription.NodeId.Identifier, selectedItem.ReferenceDescription.NodeId.NamespaceIndex);

                            // ReadNode is called inside the worker's DoWork body, not in the
                            // completion handler.
                            resultNode = ProjectStructure.SelectedSession.Session.ReadNode(thisNodeId);

                            ApplicationManagement.Log(TraceMasks.OperationDetail, objId,
                            string.Format("ReadNode for NodeId {0}", selectedItem.ReferenceDescription.NodeId), null);
                        }
                    }
                }

                w.Result = resultNode;
                // The cached references are dropped and AllReferences is raised on every read
                // attempt, even when no node was read.
                _allReferences = null;
                this.OnPropertyChanged("AllReferences");
            };

            _displayReferenceDisplayItemPropertiesWorker.WorkerCompleted = c =>
            {
                // A failed read logs the error and switches the panel to the Error mode with the
                // exception's message.
                if (c.Error != null)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel.ShowPropertiesView", c.Error.Message, c.Error);                    
                    ShowPropertiesVisible = ShowProperties.Error;                    
                    ErrorMessage = c.Error.Message;

                    return;
                }

                // Clears any message left from an earlier failed read.
                ErrorMessage = null;
                var selectedNode = c.Result as BaseNode;

                if (selectedNode == null)
                {
                    ShowPropertiesVisible = ShowProperties.None;                    
                    return;
                }

                BaseNodeDisplayItem displayItem = null;
                // Dispatch by node type; an unmatched node falls to BaseNodeDisplayItem and
                // NodeType keeps its previous value.
                if (selectedNode is VariableNodeEx)
                {
                    NodeType = NodeClass.Variable;
                    var variableDisplayItem = new VariableNodeDisplayItem(selectedNode as VariableNodeEx, ProjectStructure.SelectedSession);

                    displayItem = variableDisplayItem;
                    // Attribute edits on the variable's display item reach
                    // VariableNodeModel_PropertyChanged through this subscription.
                    displayItem.PropertyChanged += VariableNodeModel_PropertyChanged;
                    Value = variableDisplayItem.Value;

                }
                else if (selectedNode is ObjectNodeEx)
                {
                    NodeType = NodeClass.Object;
                    displayItem = new ObjectNodeDisplayItem(selectedNode as ObjectNodeEx);
                }
                else if (selectedNode is MethodNodeEx)
                {
                    NodeType = NodeClass.Method;
                    var method = selectedNode as MethodNodeEx;

                    MethodNodeDisplayItem methodNodeDisplayItem = new MethodNodeDisplayItem(method);
                    methodNodeDisplayItem.PropertyChanged += MethodNodeModel_PropertyChanged;

                    // The method's parent must be a ReferenceDescriptionDisplayItem; when that
                    // parent is a reference-type grouping, one more step up reaches the owning
                    // node. For Object > reference type > Method, ObjectId becomes the Object's
                    // id.
                    ReferenceDescriptionDisplayItem objectIdNodeDescription = (ReferenceDescriptionDisplayItem)selectedItem.Parent;

                    if (objectIdNodeDescription != null)
                    {
                        if (objectIdNodeDescription.IsAReferenceTypeDisplayItem)
                        {
                            objectIdNodeDescription = (ReferenceDescriptionDisplayItem)objectIdNodeDescription.Parent;
                        }

                        method.ObjectId =
                            new NodeId(objectIdNodeDescription.ReferenceDescription.NodeId.Identifier,
                                objectIdNodeDescription.ReferenceDescription.NodeId.NamespaceIndex);
                    }

                    // Arguments are set after ObjectId has been assigned to the method node.
                    SetInputAndOutputArguments(method);
                    displayItem = methodNodeDisplayItem;
                }
                else if (selectedNode is ObjectTypeNodeEx)
                {
                    NodeType = NodeClass.ObjectType;
                    displayItem = new ObjectTypeNodeDisplayItem(selectedNode as ObjectTypeNodeEx);
                }
                else if (selectedNode is ReferenceTypeNodeEx)
                {
                    NodeType = NodeClass.ReferenceType;
                    displayItem = new ReferenceTypeNodeDisplayItem(selectedNode as ReferenceTypeNodeEx);
                }
                else if (selectedNode is VariableTypeNodeEx)
                {
                    NodeType = NodeClass.VariableType;
                    var variableTypeDisplayItem = new VariableTypeNodeDisplayItem(selectedNode as VariableTypeNodeEx);
                    displayItem = variableTypeDisplayItem;
                    // The session is set on the display item right after it is built.
                    variableTypeDisplayItem.Session = ProjectStructure.SelectedSession;
                    displayItem.PropertyChanged += VariableTypeNodeModel_PropertyChanged;
                    // Value is taken from the new display item, replacing the null set at the
                    // start.
                    Value = variableTypeDisplayItem.Value;
                }
                else if (selectedNode is ViewNodeEx)
                {
                    NodeType = NodeClass.View;
                    displayItem = new ViewNodeDisplayItem(selectedNode as ViewNodeEx);
                }
                else if (selectedNode is DataTypeNodeEx)
                {
                    NodeType = NodeClass.DataType;
                    displayItem = new DataTypeNodeDisplayItem(selectedNode as DataTypeNodeEx);
                }
                else
                {
                    displayItem = new BaseNodeDisplayItem(selectedNode);
                }

              
                // Source is set before InstanceType; displayItem.Type must not be null, and a
                // missing DisplayName gives an empty type text.
                Source = displayItem;
                if (displayItem.Type.DisplayName != null)
                {
                    InstanceType = displayItem.Type.DisplayName.Text;
                }
                else
                {
                    InstanceType = "";
                }

                // Known attributes are built from the node that was read, after the display item
                // is in place.
                SetKnownAttributesSource(selectedNode);
            };

            // Starts the read; DoWork uses the captured selectedItem, which is also passed as the
            // argument.
            _displayReferenceDisplayItemPropertiesWorker.DoWorkAsync(selectedItem);
        }
        #endregion
    }
}
