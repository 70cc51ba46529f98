using Microsoft.Practices.Prism.Commands;
using Opc.Ua;
using Calrito.Opc.Client.ControlLibrary.Validation;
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
using Calrito.Opc.Ua.Client.Nodes;
using Calrito.Opc.Ua.Client.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using PropRes = Calrito.Opc.Client.Properties.Resources.ResProperties;

namespace Calrito.Opc.Client.Properties
{
    /// <summary>
    /// The members the other pieces of the properties panel use: what the start hands in, the
    /// shown item of each kind, the value, argument and attribute models, and the commands.
    /// </summary>
    public partial class PropertiesViewModel
    {
        #region Handed in by the start

        public ProjectStructure ProjectStructure
        {
            get { return _projectStructure; }
            set { _projectStructure = value; OnPropertyChanged("ProjectStructure"); }
        }

        public IShellViewModel ShellViewModel
        {
            get { return _shellViewModel; }
            set { _shellViewModel = value; }
        }

        #endregion

        #region Shown items

        /// <summary>
        /// The node shown in the property grid.
        /// </summary>
        public object Source
        {
            get { return _source; }
            // InstanceName follows the source: the node's Type as text for a BaseNodeDisplayItem,
            // null for anything else.
            set { _source = value; OnPropertyChanged("Source"); InstanceName = value is BaseNodeDisplayItem ? ((BaseNodeDisplayItem)value).Type.ToString() : null; }
        }

        public ShowProperties ShowPropertiesVisible
        {
            get { return _showPropertiesVisible; }
            set { _showPropertiesVisible = value; OnPropertyChanged("ShowPropertiesVisible"); }
        }

        public string ActiveWindowTitle
        {
            // This is null while no project structure is handed in.
            get { return _projectStructure == null ? null : _projectStructure.ActiveWindowTitle; }
        }

        /// <summary>
        /// A single selected item of the project or a log. Its kind picks the panel and fills the
        /// matching slot below.
        /// </summary>
        public object DataContextProperties
        {
            get { return _dataContextProperties; }
            set
            {
                // Every slot is assigned, and the casts that don't match give null, so only the
                // slot of the value's own kind holds it. The branches below read these slots and
                // must come after them.
                _dataContextProperties = value;
                SessionDisplayItem = value as SessionDisplayItem;
                SubscriptionDisplayItem = value as SubscriptionDisplayItem;
                MonitoredItemDisplayItem = value as MonitoredItemDisplayItem;
                EventItemDisplayItem = value as EventItemDisplayItem;
                MethodDisplayItem = value as MethodDisplayItem;
                ValuesLogDisplayItem = value as ValuesLogDisplayItem;
                EventsLogDisplayItem = value as EventsLogDisplayItem;
                // The base type is tested first, so both data and event items take this branch.
                // The event check then picks the panel.
                if (value is BaseMonitoredItemDisplayItem)
                {
                    ShowPropertiesVisible = value is EventItemDisplayItem ? ShowProperties.EventItem : ShowProperties.MonitoredItem;
                    // This replaces the whole list with the one selected item.
                    BaseMonitoredItems.ReplaceAllWithRange(new[] { (BaseMonitoredItemDisplayItem)value });
                    // false builds a new value model instead of updating the current one.
                    InitializeMonitoredValueFromDADisplayItems(false);
                }
                else if (value is MethodDisplayItem)
                {
                    ShowPropertiesVisible = ShowProperties.Method;
                    SetInputAndOutputArguments(MethodDisplayItem.InputArguments, MethodDisplayItem.OutputArguments);
                }
                else if (value is ValuesLogDisplayItem)
                {
                    ShowPropertiesVisible = ShowProperties.ValueItem;
                    InitializeValuesLogDisplayItemList(new List<BaseDisplayItem> { ValuesLogDisplayItem });
                }
                else if (value is EventsLogDisplayItem)
                {
                    ShowPropertiesVisible = ShowProperties.EventLogItem;
                    NodeDisplayValueModel model = null;
                    // Passing a null model makes UpdateModel produce a new one.
                    NodeDisplayValueModel.UpdateModel(EventsLogDisplayItem, ref model);
                    NodeDisplayValueModel = model;
                }
                else
                {
                    // Anything else, null included, shows no panel unless it is a session or
                    // subscription.
                    ShowPropertiesVisible = value is SessionDisplayItem ? ShowProperties.SessionSelected
                        : value is SubscriptionDisplayItem ? ShowProperties.Subscription : ShowProperties.None;
                }

                // This is raised only after all slots and the panel are set.
                OnPropertyChanged("DataContextProperties");
            }
        }

        public SessionDisplayItem SessionDisplayItem
        {
            get { return _sessionDisplayItem; }
            // Whether the user can be updated depends on a session being selected.
            set { _sessionDisplayItem = value; OnPropertyChanged("SessionDisplayItem"); RaiseCanExecuteChangedCommand(UpdateUserCommand); }
        }

        public SubscriptionDisplayItem SubscriptionDisplayItem
        {
            get { return _subscriptionDisplayItem; }
            set { _subscriptionDisplayItem = value; OnPropertyChanged("SubscriptionDisplayItem"); }
        }

        public MonitoredItemDisplayItem MonitoredItemDisplayItem
        {
            get { return _monitoredItemDisplayItem; }
            set { _monitoredItemDisplayItem = value; OnPropertyChanged("MonitoredItemDisplayItem"); }
        }

        public EventItemDisplayItem EventItemDisplayItem
        {
            get { return _eventItemDisplayItem; }
            set { _eventItemDisplayItem = value; OnPropertyChanged("EventItemDisplayItem"); }
        }

        public MethodDisplayItem MethodDisplayItem
        {
            get { return _methodDisplayItem; }
            set { _methodDisplayItem = value; OnPropertyChanged("MethodDisplayItem"); }
        }

        public ValuesLogDisplayItem ValuesLogDisplayItem
        {
            get { return _valuesLogDisplayItem; }
            set { _valuesLogDisplayItem = value; OnPropertyChanged("ValuesLogDisplayItem"); }
        }

        public EventsLogDisplayItem EventsLogDisplayItem
        {
            get { return _eventsLogDisplayItem; }
            set { _eventsLogDisplayItem = value; OnPropertyChanged("EventsLogDisplayItem"); }
        }

        /// <summary>
        /// The monitored and event items shown together; the Multiple* values are what they share.
        /// </summary>
        public ObservableCollectionAdv<BaseMonitoredItemDisplayItem> BaseMonitoredItems { get; private set; }

        #endregion

        #region Settings of several monitored items

        /// <summary>
        /// Null while the items differ; a value set here is set on every item.
        /// </summary>
        public int? MultipleSamplingInterval
        {
            get { return _multipleSamplingInterval; }
            // value.Value is only read inside the action, and the action runs only when a value is
            // set. Setting null stores null and raises the change without touching any item.
            set { _multipleSamplingInterval = value; SetOnEveryItem(value, "MultipleSamplingInterval", item => item.SamplingInterval = value.Value); }
        }

        public uint? MultipleQueueSize
        {
            get { return _multipleQueueSize; }
            set { _multipleQueueSize = value; SetOnEveryItem(value, "MultipleQueueSize", item => item.QueueSize = value.Value); }
        }

        public bool? MultipleDiscardAll
        {
            get { return _multipleDiscard; }
            set { _multipleDiscard = value; SetOnEveryItem(value, "MultipleDiscardAll", item => item.DiscardOldest = value.Value); }
        }

        /// <summary>
        /// Whether the data items log their values.
        /// </summary>
        public bool? MultipleValueChanges
        {
            get { return _multipleValueChanges; }
            set
            {
                _multipleValueChanges = value;
                SetOnEveryItem(value, "MultipleValueChanges", item =>
                {
                    // Event items have no value logging and are skipped.
                    if (item is MonitoredItemDisplayItem)
                    {
                        ((MonitoredItemDisplayItem)item).IsCollectingValues = value.Value;
                    }
                });
            }
        }

        /// <summary>
        /// With no value, the items are left as they are and only the change is raised.
        /// </summary>
        private void SetOnEveryItem<T>(T? value, string propertyName, Action<BaseMonitoredItemDisplayItem> set) where T : struct
        {
            if (value.HasValue)
            {
                foreach (BaseMonitoredItemDisplayItem item in BaseMonitoredItems)
                {
                    set(item);
                }
            }
            OnPropertyChanged(propertyName);
        }

        #endregion

        #region Value and argument models

        /// <summary>
        /// The values shown: of the monitored items, the logged values or events, or the variable.
        /// </summary>
        public NodeDisplayValueModel NodeDisplayValueModel
        {
            get { return _nodeDisplayValueModel; }
            // Whether a write is possible depends on the model, so the command is re-evaluated.
            set { _nodeDisplayValueModel = value; OnPropertyChanged("NodeDisplayValueModel"); RaiseCanExecuteChangedCommand(WriteCommand); }
        }

        public NodeDisplayValueModel InputArgumentsModel
        {
            get { return _inputArgumentsModel; }
            set { _inputArgumentsModel = value; OnPropertyChanged("InputArgumentsModel"); }
        }

        public NodeDisplayValueModel OutputArgumentsModel
        {
            get { return _outputArgumentsModel; }
            set { _outputArgumentsModel = value; OnPropertyChanged("OutputArgumentsModel"); }
        }

        public ModelDisplayName<ValidationResultType> MethodWriteCallNotification
        {
            get { return _methodWriteCallNotification; }
            set { _methodWriteCallNotification = value; OnPropertyChanged("MethodWriteCallNotification"); }
        }

        public ModelDisplayName ResultCode
        {
            get { return _resultCode; }
            set { _resultCode = value; OnPropertyChanged("ResultCode"); }
        }

        public ModelDisplayName LastCallTime
        {
            get { return _lastCallTime; }
            set { _lastCallTime = value; OnPropertyChanged("LastCallTime"); }
        }

        /// <summary>
        /// update updates the current model in place through the field, then assigns it again to
        /// raise its change. Otherwise a new model replaces it.
        /// </summary>
        private void InitializeMonitoredValueFromDADisplayItems(bool update)
        {
            List<MonitoredItemDisplayItem> items = BaseMonitoredItems.OfType<MonitoredItemDisplayItem>().ToList();
            if (update)
            {
                NodeDisplayValueModel.UpdateModel(items, ref _nodeDisplayValueModel);
                NodeDisplayValueModel = _nodeDisplayValueModel;
            }
            else
            {
                NodeDisplayValueModel = NodeDisplayValueModel.CreateModel(items);
            }
        }

        private void InitializeValuesLogDisplayItemList(IList<BaseDisplayItem> items)
        {
            NodeDisplayValueModel model = null;
            NodeDisplayValueModel.UpdateModel(items.OfType<ValuesLogDisplayItem>().ToList(), ref model);
            NodeDisplayValueModel = model;
        }

        private void InitializeEventsLogDisplayItemList(IList<BaseDisplayItem> items)
        {
            NodeDisplayValueModel model = null;
            NodeDisplayValueModel.UpdateModel(items.OfType<EventsLogDisplayItem>().ToList(), ref model);
            NodeDisplayValueModel = model;
        }

        private void SetInputAndOutputArguments(MethodNodeEx method)
        {
            SetInputAndOutputArguments(method.InputArguments, method.OutputArguments);
        }

        /// <summary>
        /// Input arguments without a value get their type's default, so that they can be edited.
        /// </summary>
        private void SetInputAndOutputArguments(IList<Argument> inputArguments, IList<Argument> outputArguments)
        {
            foreach (Argument argument in inputArguments.Where(a => a.Value == null))
            {
                argument.Value = ProjectStructure.SelectedSession.Session.GetDefaultValueForDatatype(argument.DataType, argument.ValueRank);
            }
            InputArgumentsModel = NodeDisplayValueModel.CreateModel(inputArguments.ToList(), false);
            OutputArgumentsModel = NodeDisplayValueModel.CreateModel(outputArguments.ToList(), true);
        }

        /// <summary>
        /// Only a replaced model is taken over; other changes of the item are ignored.
        /// </summary>
        private void VariableNodeModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Model")
            {
                NodeDisplayValueModel = ((VariableNodeDisplayItem)sender).Model;
            }
        }

        private void VariableTypeNodeModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Model")
            {
                NodeDisplayValueModel = ((VariableTypeNodeDisplayItem)sender).Model;
            }
        }

        private void MethodNodeModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InputArgumentsModel")
            {
                InputArgumentsModel = ((MethodNodeDisplayItem)sender).InputArgumentsModel;
            }
        }

        #endregion

        #region Node attributes

        public NodeClass NodeType
        {
            get { return _nodeType; }
            set { _nodeType = value; OnPropertyChanged("NodeType"); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; OnPropertyChanged("ErrorMessage"); }
        }

        public string InstanceType
        {
            get { return _instanceType; }
            set { _instanceType = value; OnPropertyChanged("InstanceType"); }
        }

        public string InstanceName
        {
            get { return _instanceName; }
            set { _instanceName = value; OnPropertyChanged("InstanceName"); }
        }

        /// <summary>
        /// The attributes of the shown node as read, edited in the rows of the attribute lists.
        /// </summary>
        public PropertiesModelBase KnownAttributesSource
        {
            get { return _knownAttributesSource; }
            set { _knownAttributesSource = value; OnPropertyChanged("KnownAttributesSource"); }
        }

        public ObservableCollection<NodeDisplayValue> CommonAttributes
        {
            get { return _commonAttributes; }
        }

        /// <summary>
        /// The attributes of the shown node's class.
        /// </summary>
        public ObservableCollection<NodeDisplayValue> NodeAttributes
        {
            // This depends on NodeType. A class without a list here gives null.
            get
            {
                switch (NodeType)
                {
                    case NodeClass.Object: return _objectAttributes;
                    case NodeClass.Method: return _methodAttributes;
                    case NodeClass.Variable: return _variableAttributes;
                    case NodeClass.ObjectType: return _objectTypeAttributes;
                    case NodeClass.DataType: return _dataTypeAttributes;
                    case NodeClass.VariableType: return _variableTypeAttributes;
                    case NodeClass.ReferenceType: return _referenceTypeAttributes;
                    case NodeClass.View: return _viewAttributes;
                    default: return null;
                }
            }
        }

        public string ApplyChangesMessage
        {
            get { return _applyChangesMessage; }
            set { _applyChangesMessage = value; OnPropertyChanged("ApplyChangesMessage"); }
        }

        public ValidationResultType ApplyChangesValidationResult
        {
            get { return _applyChangesValidationResult; }
            set { _applyChangesValidationResult = value; OnPropertyChanged("ApplyChangesValidationResult"); }
        }

        public Action<string, ValidationResultType, string> ReadWritePropertyNotificationCallback { get; set; }

        /// <summary>
        /// Builds the attribute model of the node's class, one as read and one to edit, and the rows
        /// of its attributes.
        /// </summary>
        private void SetKnownAttributesSource(BaseNode node)
        {
            // Two models are built from the same node. The one shown is edited, and the copy keeps
            // the values last read or written. A write is sent only where the two differ.
            PropertiesModelBase model = CreatePropertiesModel(node);
            _knownAttributesSourceCopy = CreatePropertiesModel(node);
            _creator = new PropertiesPropertyCreator(model);

            // These attributes go through Row, so an attribute the server answered with a bad
            // status shows that status instead of a value.
            _commonAttributes = Rows(_creator.CreateNodeId(), _creator.CreateNodeClass(), _creator.CreateBrowseName(), _creator.CreateDisplayName(),
                _creator.CreateDescription(), _creator.CreateWriteMask(), _creator.CreateUserWriteMask(),
                Row(node, Attributes.RolePermissions, PropertiesPropertyCreator.RolePermissions, () => _creator.CreateRolePermissions(model, PropertiesPropertyCreator.RolePermissions)),
                Row(node, Attributes.UserRolePermissions, PropertiesPropertyCreator.UserRolePermissions, () => _creator.CreateUserRolePermissions(model, PropertiesPropertyCreator.UserRolePermissions)),
                Row(node, Attributes.AccessRestrictions, PropertiesPropertyCreator.AccessRestrictions, _creator.CreateAccessRestrictions));
            _objectAttributes = Rows(_creator.CreateEventNotifier());
            _methodAttributes = Rows(_creator.CreateExecutable(), _creator.CreateUserExecutable());
            var variable = node as BaseVariableNodeEx;
            // The three shared variable rows are built first. The variable list extends them
            // before IsAbstract is appended for the variable type, so the order of these lines
            // matters. With all rows made, a variable gets 3 + 4 = 7 rows and a variable type 3 +
            // 1 = 4.
            _variableTypeAttributes = Rows(_creator.CreateDataType(variable == null ? null : variable.DataType), _creator.CreateValueRank(), _creator.CreateArrayDimensions());
            _variableAttributes = Rows(_variableTypeAttributes.Concat(new[] { _creator.CreateAccessLevel(), _creator.CreateUserAccessLevel(),
                _creator.CreateMinimumSamplingInterval(), _creator.CreateHistorizing() }).ToArray());
            _variableTypeAttributes = Rows(_variableTypeAttributes.Concat(new[] { _creator.CreateIsAbstract() }).ToArray());
            _objectTypeAttributes = Rows(_creator.CreateIsAbstract());
            _dataTypeAttributes = Rows(_creator.CreateIsAbstract(), Row(node, Attributes.DataTypeDefinition, PropertiesPropertyCreator.DataTypeDefinition, _creator.CreateDataTypeDefinition));
            _referenceTypeAttributes = Rows(_creator.CreateIsAbstract(), _creator.CreateSymmetric(), _creator.CreateInverseName());
            _viewAttributes = Rows(_creator.CreateContainsNoLoops());
            // The collections were replaced, and CommonAttributes has no setter, so the bindings
            // must be told here.
            OnPropertyChanged("CommonAttributes");
            OnPropertyChanged("NodeAttributes");
            // The model is published last, once all rows exist.
            KnownAttributesSource = model;
        }

        /// <summary>
        /// The row of an attribute as read, or the row of the bad status the server answered for it.
        /// </summary>
        private NodeDisplayValue Row(BaseNode node, uint attributeId, string name, Func<NodeDisplayValue> create)
        {
            // create runs only for a status that is not bad, so no creator is called for an
            // attribute the server refused.
            StatusCode status = node.GetStatusCode(attributeId);
            return StatusCode.IsBad(status) ? _creator.CreateNodeForBadStatusCode(name, status) : create();
        }

        /// <summary>
        /// The rows a creator made for this node's class (it makes none for the other classes).
        /// </summary>
        private static ObservableCollection<NodeDisplayValue> Rows(params NodeDisplayValue[] rows)
        {
            // Null rows are dropped, so each list holds only what the creator made for this class.
            return new ObservableCollection<NodeDisplayValue>(rows.Where(r => r != null));
        }

        private static PropertiesModelBase CreatePropertiesModel(BaseNode node)
        {
            PropertiesModelBase model;
            var variableCommon = node as BaseVariableNodeEx;
            // A VariableNodeEx is checked before the common variable case. The cast below requires
            // every model built for a BaseVariableNodeEx to be a VariableCommonPropertiesModel.
            var variable = node as VariableNodeEx;
            if (variable != null)
            {
                model = new VariablePropertiesModel { AccessLevel = variable.AccessLevel, UserAccessLevel = variable.UserAccessLevel,
                    MinimumSamplingInterval = variable.MinimumSamplingInterval, Historizing = variable.Historizing };
            }
            else if (variableCommon != null)
            {
                model = new VariableCommonPropertiesModel();
            }
            else if (node is ObjectNodeEx)
            {
                model = new ObjectPropertiesModel { EventNotifier = ((ObjectNodeEx)node).EventNotifier };
            }
            else if (node is MethodNodeEx)
            {
                model = new MethodPropertiesModel { Executable = ((MethodNodeEx)node).Executable, UserExecutable = ((MethodNodeEx)node).UserExecutable };
            }
            else if (node is ObjectTypeNodeEx)
            {
                model = new ObjectTypePropertiesModel { IsAbstract = ((ObjectTypeNodeEx)node).IsAbstract };
            }
            else if (node is DataTypeNodeEx)
            {
                model = new DataTypePropertiesModel { IsAbstract = ((DataTypeNodeEx)node).IsAbstract, DataTypeDefinition = ((DataTypeNodeEx)node).DataTypeDefinition };
            }
            else if (node is ReferenceTypeNodeEx)
            {
                var referenceType = (ReferenceTypeNodeEx)node;
                model = new ReferenceTypePropertiesModel { IsAbstract = referenceType.IsAbstract, Symmetric = referenceType.Symmetric, InverseName = referenceType.InverseName };
            }
            else if (node is ViewNodeEx)
            {
                model = new ViewPropertiesModel { ContainsNoLoops = ((ViewNodeEx)node).ContainsNoLoops };
            }
            else
            {
                model = new PropertiesModelBase();
            }

            if (variableCommon != null)
            {
                var common = (VariableCommonPropertiesModel)model;
                common.DataTypeId = variableCommon.DataTypeId;
                common.ValueRank = variableCommon.ValueRank;
                // A missing list becomes an empty one. The node's list is copied, so edits to the
                // model don't change it.
                common.ArrayDimensions = variableCommon.ArrayDimensions == null ? new List<uint>() : new List<uint>(variableCommon.ArrayDimensions);
            }
            model.NodeId = node.NodeId;
            model.NodeClass = node.NodeClass;
            model.BrowseName = node.BrowseName;
            // A missing display name or description is replaced by LocalizedText.Null.
            model.DisplayName = node.DisplayName ?? LocalizedText.Null;
            model.Description = node.Description ?? LocalizedText.Null;
            model.WriteMask = node.WriteMask;
            model.UserWriteMask = node.UserWriteMask;
            model.RolePermissions = node.RolePermissions;
            model.UserRolePermissions = node.UserRolePermissions;
            model.AccessRestrictions = node.AccessRestrictions;
            return model;
        }

        /// <summary>
        /// Writes the attribute of an edited row (or of the row above an edited part) to the node,
        /// and reports the result.
        /// </summary>
        public void ExecuteWritePropertyCommand(object obj)
        {
            var edited = obj as NodeDisplayValue;
            if (edited == null || KnownAttributesSource == null || ProjectStructure.SelectedSession == null)
            {
                return;
            }
            // The edited row may be a child of an attribute row, so the attribute row holding it
            // is searched for in all lists.
            NodeDisplayValue row = new[] { _commonAttributes, _objectAttributes, _methodAttributes, _variableAttributes, _objectTypeAttributes,
                _dataTypeAttributes, _variableTypeAttributes, _referenceTypeAttributes, _viewAttributes }.SelectMany(rows => rows).FirstOrDefault(r => Holds(r, edited));
            string property = row == null ? null : PropertiesPropertyCreator.GetProperty(row.Name);
            System.Reflection.PropertyInfo propertyInfo = property == null ? null : KnownAttributesSource.GetType().GetProperty(property);
            object value = propertyInfo == null ? null : propertyInfo.GetValue(KnownAttributesSource, null);
            // Nothing is written when no row or property is found, or when the value still equals
            // the one last read or written.
            if (propertyInfo == null || Equals(value, propertyInfo.GetValue(_knownAttributesSourceCopy, null)))
            {
                return;
            }

            var writeValue = new WriteValue
            {
                NodeId = _knownAttributesSourceCopy.NodeId,
                AttributeId = property == "DataTypeId" ? Attributes.DataType : Attributes.GetIdentifiers().First(id => Attributes.GetBrowseName(id) == property),
                Value = new DataValue(new Variant(value is List<uint> ? ((List<uint>)value).ToArray() : value))
            };
            StatusCode result;
            try
            {
                result = ProjectStructure.SelectedSession.Session.Write(writeValue);
            }
            catch (ServiceResultException ex)
            {
                result = ex.StatusCode;
            }

            // Good shows no notice, Uncertain a warning, and Bad an error, with a message such as
            // "Historizing: BadNotWritable".
            ApplyChangesValidationResult = StatusCode.IsGood(result) ? ValidationResultType.None
                : StatusCode.IsUncertain(result) ? ValidationResultType.Warning : ValidationResultType.Error;
            ApplyChangesMessage = StatusCode.IsGood(result) ? string.Empty : string.Format("{0}: {1}", row.Name, StatusCodes.GetBrowseName(result.Code));
            // The copy takes the value only on success, so a failed value still differs and is
            // written again next time.
            if (StatusCode.IsGood(result))
            {
                propertyInfo.SetValue(_knownAttributesSourceCopy, value, null);
            }
            if (ReadWritePropertyNotificationCallback != null)
            {
                ReadWritePropertyNotificationCallback(row.Name, ApplyChangesValidationResult, ApplyChangesMessage);
            }
            UpdateStatusBar(result, string.Format("Write of '{0}'", row.Name));
        }

        /// <summary>
        /// This searches the whole subtree of the row, depth first.
        /// </summary>
        private static bool Holds(NodeDisplayValue row, NodeDisplayValue part)
        {
            return row == part || row.Children.Any(child => Holds(child, part));
        }

        #endregion

        #region Commands

        /// <summary>
        /// A node of the address space is shown (the browse view names that mode its own way when
        /// it is activated).
        /// </summary>
        private bool IsNodeShown
        {
            // This covers both ways the browse view names a shown node.
            get { return ShowPropertiesVisible == ShowProperties.Node || ShowPropertiesVisible == ShowProperties.BrowseItemSelected; }
        }

        public DelegateCommand<object> ReadCommand
        {
            get { return _readCommand ?? (_readCommand = new DelegateCommand<object>(ExecuteReadCommand)); }
        }

        public DelegateCommand<object> WriteCommand
        {
            get { return _writeCommand ?? (_writeCommand = new DelegateCommand<object>(ExecuteWriteCommand, CanExecuteWriteCommand)); }
        }

        public DelegateCommand<object> CallCommand
        {
            get { return _callCommand ?? (_callCommand = new DelegateCommand<object>(ExecuteCallCommand)); }
        }

        /// <summary>
        /// Shows the monitored items' values anew, or reads the shown variable's value from the server.
        /// </summary>
        private void ExecuteReadCommand(object argument)
        {
            // Shown monitored items take precedence unless a node of the address space is shown.
            if (BaseMonitoredItems.Count > 0 && !IsNodeShown)
            {
                InitializeMonitoredValueFromDADisplayItems(true);
                return;
            }

            var variable = Source as BaseNodeDisplayItem;
            var node = variable == null ? null : variable.Type as BaseVariableNodeEx;
            // A read asked for while the previous one runs is dropped, not queued.
            if (node != null && ProjectStructure.SelectedSession != null && !_backgroundWorker.IsBusy)
            {
                _backgroundWorker.RunWorkerAsync(new ReadWriteArguments(ProjectStructure.SelectedSession.Session,
                    new ReadValueId { NodeId = node.NodeId, AttributeId = Attributes.Value },
                    node.DisplayName == null ? null : node.DisplayName.Text, node.DataType, node.DataTypeId, node.ValueRank, NodeDisplayValueModel));
            }
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var argument = (ReadWriteArguments)e.Argument;
            // This runs on the worker thread. An exception from Read reaches the completed handler
            // as e.Error.
            argument.DataValue = argument.Session.Read(argument.ReadValueId);
            e.Result = argument;
        }

        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                UpdateStatusBar(TraceMasks.Error, string.Format("Read failed. Reason: {0}", e.Error.Message));
                return;
            }

            var argument = (ReadWriteArguments)e.Result;
            NodeDisplayValueModel model = argument.NodeDisplayValueModel;
            // The model used is the one taken when the read started.
            NodeDisplayValueModel.UpdateModel(argument.DataValue, argument.DisplayName, argument.DataType, false, ref model);
            NodeDisplayValueModel = model;
            UpdateStatusBar(argument.DataValue.StatusCode, "Read");
        }

        /// <summary>
        /// Writes the shown node's value, or the values of the shown monitored items.
        /// </summary>
        public void ExecuteWriteCommand(object obj)
        {
            // An empty model has nothing to write.
            if (NodeDisplayValueModel == null || NodeDisplayValueModel.Root.Children.Count == 0)
            {
                return;
            }

            // Each write gets its own worker, so writes don't block each other the way reads do.
            var worker = new BackgroundWorker();
            ReadWriteArguments arguments;
            var node = Source as BaseNodeDisplayItem;
            if (IsNodeShown)
            {
                if (node == null || !(node.Type is BaseVariableNodeEx))
                {
                    return;
                }

                worker.DoWork += ExecuteWriteCommand_WriteValue;
                worker.RunWorkerCompleted += ExecuteWriteCommand_WriteValueCompleted;
                // Only the first child's value is written. It is null if that child holds no
                // DataValue.
                arguments = new ReadWriteArguments(new WriteValue { NodeId = node.Type.NodeId, AttributeId = Attributes.Value,
                    Value = NodeDisplayValueModel.Root.Children[0].UnderlyingObject as DataValue }, NodeDisplayValueModel);
            }
            else
            {
                worker.DoWork += ExecuteWriteCommand_MonitoredItemsWrite;
                worker.RunWorkerCompleted += ExecuteWriteCommand_MonitoredItemsWriteCompleted;
                // Only data items are written. The copy keeps the write's set of items fixed while
                // BaseMonitoredItems changes.
                arguments = new ReadWriteArguments(new ObservableCollection<MonitoredItemDisplayItem>(BaseMonitoredItems.OfType<MonitoredItemDisplayItem>()), NodeDisplayValueModel);
            }
            worker.RunWorkerAsync(arguments);
        }

        /// <summary>
        /// Gives the input arguments of the shown method their type's default again.
        /// </summary>
        private void ExecuteArgumentsResetCommand(object argument)
        {
            if (InputArgumentsModel == null)
            {
                return;
            }

            // The values are cleared so that SetInputAndOutputArguments gives each one its type's
            // default again. The output arguments are passed on unchanged.
            var inputArguments = InputArgumentsModel.Root.GetArguments().ToList();
            foreach (Argument input in inputArguments)
            {
                input.Value = null;
            }
            SetInputAndOutputArguments(inputArguments, OutputArgumentsModel.Root.GetArguments().ToList());
        }

        /// <summary>
        /// Calls the shown method (of the project, or browsed) with the input arguments' values,
        /// and shows its result and output arguments.
        /// </summary>
        private void ExecuteCallCommand(object argument)
        {
            // A project method is called through its subscription's session, which is null without
            // a subscription. Otherwise the browsed method node is called through the selected
            // session.
            MethodCallArguments call = ShowPropertiesVisible == ShowProperties.Method && MethodDisplayItem != null
                ? new MethodCallArguments(MethodDisplayItem, InputArgumentsModel, MethodDisplayItem.Subscription == null ? null : MethodDisplayItem.Subscription.Session)
                : new MethodCallArguments(Source as MethodNodeDisplayItem, InputArgumentsModel, ProjectStructure.SelectedSession);
            if ((call.Method == null && call.MethodNode == null) || call.InputArgumentsModel == null)
            {
                return;
            }

            // The output arguments are taken here before the call, and the worker fills in their
            // values.
            List<Argument> outputArguments = OutputArgumentsModel.Root.GetArguments().ToList();
            IBackgroundWorkerService worker = BackgroundWorkerService.Instance.NewInstance();
            worker.Initialize(false, false);
            worker.DoWork = w =>
            {
                try
                {
                    if (call.Method != null)
                    {
                        call.Method.Call();
                        call.CallResult = call.Method.ResultStatusCode;
                        return;
                    }

                    var method = (MethodNodeEx)call.MethodNode.Type;
                    IList<object> outputs;
                    // Enum values are sent as their encoded value.
                    call.CallResult = call.Session.Session.Call(method.ObjectId, method.NodeId,
                        call.InputArgumentsModel.Root.GetArguments().Select(a => a.Value is EnumValue ? ((EnumValue)a.Value).GetValueToEncode() : a.Value).ToList(), out outputs);
                    // On a bad result, or when the server returns fewer outputs, the remaining
                    // arguments become null. For example, with 3 output arguments and 2 outputs,
                    // the third is null.
                    for (int i = 0; i < outputArguments.Count; i++)
                    {
                        outputArguments[i].Value = StatusCode.IsGood(call.CallResult) && i < outputs.Count ? outputs[i] : null;
                    }
                }
                catch (ServiceResultException ex)
                {
                    call.CallResult = ex.StatusCode;
                    call.Error = ex;
                }
            };
            worker.WorkerCompleted = c =>
            {
                ResultCode = new ModelDisplayName { DisplayName = StatusCodes.GetBrowseName(call.CallResult.Code) };
                // This is the local time in the current culture's format.
                LastCallTime = new ModelDisplayName { DisplayName = DateTime.Now.ToString() };
                OutputArgumentsModel = NodeDisplayValueModel.CreateModel(outputArguments, true);
                UpdateStatusBar(call.CallResult, "Call");
            };
            worker.DoWorkAsync(call);
        }

        private void backgroundWorkerSession_DoWork(object sender, DoWorkEventArgs e)
        {
            // The user takes effect only through a new connection, so the session is disconnected
            // and connected again. Success is read from whether it is connected afterwards.
            SessionDisplayItem session = SessionDisplayItem;
            session.Disconnect(true);
            session.Connect(true, true);
            _userUpdatesuccessfull = session.IsSessionConnected;
        }

        private void _backgroundWorkerSession_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The flag is cleared before the command is re-evaluated, so the update can be started
            // again.
            _isUpdatingUser = false;
            RaiseCanExecuteChangedCommand(UpdateUserCommand);
            if (e.Error == null && _userUpdatesuccessfull)
            {
                UpdateStatusBar(TraceMasks.Information, PropRes.SuccessfulValidUserTxt);
            }
            else
            {
                // This shows the exception's message if there was one, and otherwise the general
                // failure text.
                UpdateStatusBar(TraceMasks.Error, e.Error == null ? PropRes.UpdateFailureTxt : e.Error.Message);
            }
        }

        #endregion
    }
}
