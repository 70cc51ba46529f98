/*
 * Presents one OPC UA monitored item as bindable properties for a WPF view and keeps them in step
 * with the item's data and its data change filter. Incoming data flows from OnNotification through
 * UpdateLastValue into the Value, ToolTipValue, DataType, StatusCode and timestamp properties;
 * when a creator is set and collecting is on, each notification is also queued to the creator's
 * values log on the UI dispatcher. The trigger, deadband type and deadband value fields are shared
 * state: every filter setter rebuilds a whole DataChangeFilter from all three on a
 * BackgroundWorker, and UpdateRevisedValues reloads them from the item's current filter.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows.Threading;
using Calrito.Opc.Ua.Client;
using System.Collections.Generic;
using Opc.Ua;
using System.Text;
using System.Windows;
#endregion

namespace Calrito.Opc.Client.Model.Project
{
    /// <summary>
    /// Set of properties that are required to display a monitored item in the UI
    /// </summary>
    public class MonitoredItemDisplayItem : BaseMonitoredItemDisplayItem
    {
        #region Constructor
        /// <summary>
        /// Fills each static list once per process with every member of its enum, in order of their
        /// underlying values, so all instances can share them as selectable choices.
        /// </summary>
        static MonitoredItemDisplayItem()
        {
            DeadBandList = new List<DeadbandType>();
            foreach (DeadbandType item in Enum.GetValues(typeof(DeadbandType)))
            {
                DeadBandList.Add(item);
            }

            DataChangeTriggerList = new List<DataChangeTrigger>();
            foreach (DataChangeTrigger item in Enum.GetValues(typeof(DataChangeTrigger)))
            {
                DataChangeTriggerList.Add(item);
            }
        }
        #endregion

        #region Private members
        /// <summary>
        /// Holds StatusValue until a DataChangeFilter on the item supplies a trigger, matching the
        /// default that UpdateRevisedValues uses when the item has no filter.
        /// </summary>
        DataChangeTrigger _selectedDataChangeTrigger = DataChangeTrigger.StatusValue;
        DeadbandType _selecteddeadbandtype;
        double _deadBandValue;
        bool _isEnabledDeadbandValue;
        DateTime _serverTimeStamp;
        DateTime _sourceTimeStamp;
        string _statusCode;
        StatusCode _result;
        string _value;
        string _toolTipValue;
        string _dataType;
        bool _isCollectingValues;
        #endregion

        #region Constructors 
        /// <summary>
        /// Seeds the filter fields from the item's existing DataChangeFilter, if there is one; with
        /// any other filter or none, the trigger keeps its StatusValue default and the deadband
        /// stays at the type's default value with a zero value.
        /// </summary>
        internal MonitoredItemDisplayItem(ClientMonitoredItem monitoredItem, SubscriptionDisplayItem subscription)
                        : base(monitoredItem, subscription)
        {
            _nodeID = OwnMonitoredItem.NodeId.ToString();
            if (OwnMonitoredItem.Filter is DataChangeFilter dataChangeFilter)
            {
                _selectedDataChangeTrigger = dataChangeFilter.Trigger;
                // The filter stores the deadband type as a uint, so it is cast through int to
                // reach the enum.
                _selecteddeadbandtype = (DeadbandType)(int)dataChangeFilter.DeadbandType;
                _deadBandValue = dataChangeFilter.DeadbandValue;
            }
            // The deadband value is only editable when a deadband type other than None is in
            // effect.
            if (_selecteddeadbandtype == DeadbandType.None)
            {
                _isEnabledDeadbandValue = false;
            }
            else
            {
                _isEnabledDeadbandValue = true;
            }
            _callThisValidator = true;
        }

        /// <summary>
        /// Adds the creator that OnNotification needs before it will queue values to the values
        /// log; without it, only the display properties are updated.
        /// </summary>
        internal MonitoredItemDisplayItem(ClientMonitoredItem monitoredItem, SubscriptionDisplayItem subscription, ProjectStructure creator)
            : this(monitoredItem, subscription)
        {
            _creator = creator;
        }
        #endregion

        public static List<DeadbandType> DeadBandList { get; set; }
        public static List<DataChangeTrigger> DataChangeTriggerList { get; set; }

        #region Subscriptions Methods
        /// <summary>
        /// Refreshes the last value in this instance.
        /// </summary>
        public void Refresh()
        {
            try
            {
                // A failed data type read is only logged, so the last value below is still shown.
                OwnMonitoredItem.ReadDatatype();
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "MonitoredItemDisplayItem.Refresh", "Refresh error: " + ex.Message, ex);
            }
            // Uses whatever value the item holds, which may be null; UpdateLastValue then clears
            // the display properties.
            UpdateLastValue(OwnMonitoredItem.LastValue);
        }

        /// <summary>
        /// Handles a notification that indicates that the item has new data.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnNotification(object sender, EventArgs e)
        {
            // Any other kind of event args is ignored.
            if (e is DataChangesNotificationEventArgs dataChangesNotificationEvent)
            {
                // Each notification is handled on its own, so an exception in one is logged and
                // the rest of the batch is still processed.
                foreach (MonitoredItemNotificationEx item in dataChangesNotificationEvent.DataChangeNotifications)
                {
                    try
                    {
                        if (item != null)
                        {
                            DataValue tempClone = (DataValue)item.Value.MemberwiseClone();
                            DataValueEx lastValue = new DataValueEx(tempClone);
                            // Converts the value to enum form using the item's session, data type
                            // and value rank, so the processed value shown can differ from the raw
                            // value.
                            lastValue.TryConvertToEnumValue(OwnMonitoredItem.Subscription.Session, OwnMonitoredItem.DataType, OwnMonitoredItem.ValueRank);
                            UpdateLastValue(lastValue);
                            if (_creator != null && IsCollectingValues)
                            {
                                // These values are captured now because the delegate below runs
                                // later on the UI thread; by then Value and ToolTipValue may
                                // already hold a later notification from this same loop.
                                uint sequenceNo = item.SequenceNo;
                                string displayValue = this.Value;
                                string displayToolTipValue = this.ToolTipValue;
                                // BeginInvoke queues the work without waiting, so the notification
                                // thread is not blocked by the UI and the log items keep the order
                                // in which they were queued.
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                            new System.Action(delegate
                            {
                                var dataItem = new ValuesLogDisplayItem
                                {
                                    DataValue = lastValue,
                                    Value = displayValue,
                                    ToolTipValue = displayToolTipValue,
                                    Parent = this,
                                    SequenceNo = sequenceNo,
                                    IsSelected = false,
                                    SubscriptionName = this.Subscription.Name,
                                    SessionName = this.Subscription.Session.Name
                                };
                                this._creator.ValuesLogList.Enqueue(dataItem);
                                ApplicationManagement.Log(TraceMasks.StackTrace, "MonitoredItemDisplayItem.OnNotification ", "Value change notification received for " + Name, null);

                            }));
                            }
                        }
                        else
                        {
                            // A null entry clears the displayed value, data type, status code and
                            // timestamps.
                            UpdateLastValue(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        ApplicationManagement.Log(TraceMasks.Error, "MonitoredItemDisplayItem.OnNotification", "Notification error: " + ex.Message, ex);
                    }
                }
            }
        }
        /// <summary>
        /// Updates all properties of the monitored item to describe the specified last value received.
        /// </summary>
        /// <param name="lastValue">The last value.</param>
        public void UpdateLastValue(DataValueEx lastValue)
        {
            try
            {
                // Value shows the processed value, while DataType below takes the runtime type
                // name of the raw value.
                if (lastValue != null)
                {
                    //Update Value
                    Value = lastValue.ProcessedValue?.ToString();

                    //Update ToolTipValue
                    StringBuilder valueBuilder = new StringBuilder();
                    // A matrix tooltip lists each element on its own line, prefixed with its
                    // coordinates.
                    Matrix matrix = lastValue.ProcessedValue as Matrix;
                    if (matrix != null)
                    {
                        // ii is fixed at the element count when the loop starts; jj walks the flat
                        // element index.
                        for (int ii = matrix.Elements.Length, jj = 0; jj < ii; jj++)
                        {
                            int index = jj;
                            StringBuilder coordinatesBuffer = new StringBuilder();
                            // Converts the flat index to coordinates from the last dimension back
                            // to the first, so the last dimension varies fastest. Example: for
                            // dimensions {2, 3} and element 4, the last dimension gives 4 % 3 = 1
                            // and leaves 4 / 3 = 1, the first gives 1 % 2 = 1, and the prefix
                            // reads "[1][1]".
                            for (int dimension = matrix.Dimensions.Length - 1; dimension >= 0; dimension--)
                            {
                                coordinatesBuffer.Insert(0, string.Format("[{0}]", index % matrix.Dimensions[dimension]));
                                index = index / matrix.Dimensions[dimension];
                            }
                            object elementValue = matrix.Elements.GetValue(jj);
                            valueBuilder.AppendLine(coordinatesBuffer + (elementValue != null ? elementValue.ToString() : null));
                        }
                        ToolTipValue = valueBuilder.ToString().Trim();
                    }
                    else if (lastValue.ProcessedValue is Array arrayObject)
                    {
                        // A one-dimensional array gives lines such as "[0] 5" and "[1] 7"; Trim
                        // removes the newline after the last element.
                        for (int index = 0; index < arrayObject.Length; index++)
                        {
                            valueBuilder.AppendFormat("[{0}] {1}\n", index, arrayObject.GetValue(index));
                        }
                        ToolTipValue = valueBuilder.ToString().Trim();
                    }
                    DataType = lastValue.Value != null ? lastValue.Value.GetType().Name : string.Empty;
                    StatusCode = lastValue.StatusCode.ToString();
                    // DateTime.MinValue is kept unconverted so it still marks a missing timestamp
                    // after the local time conversion of real values.
                    ServerTimeStamp = lastValue.ServerTimestamp != DateTime.MinValue ? lastValue.ServerTimestamp.ToLocalTime() : lastValue.ServerTimestamp;
                    SourceTimeStamp = lastValue.SourceTimestamp != DateTime.MinValue ? lastValue.SourceTimestamp.ToLocalTime() : lastValue.SourceTimestamp;
                }
                else
                {
                    Value = string.Empty;
                    DataType = string.Empty;
                    StatusCode = string.Empty;
                    ServerTimeStamp = DateTime.MinValue;
                    SourceTimeStamp = DateTime.MinValue;
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "MonitoredItemDisplayItem.UpdateLastValue", "Update Last Value error: " + ex.Message, ex);
            }
            // Raised even when an exception was logged, so bindings on ActualState are refreshed
            // after every update.
            OnPropertyChanged("ActualState");
        }

        #endregion

        #region Properties

        /// <summary>
        /// The Index Range
        /// </summary>
        public string IndexRange
        {
            get => OwnMonitoredItem.IndexRange;
            set
            {
                // The comparison runs before the empty-string normalization, so clearing a null
                // range with an empty string still stores null and raises the change.
                if (OwnMonitoredItem.IndexRange != value)
                {
                    // An empty entry is stored as null rather than as an empty range string.
                    if (value == string.Empty)
                    {
                        value = null;
                    }
                    OwnMonitoredItem.IndexRange = value;
                    OnPropertyChanged("IndexRange");
                }
            }
        }

        /// <summary>
        /// The selected data change trigger for subscription item filter.
        /// </summary>
        public DataChangeTrigger SelectedDataChangeTrigger
        {
            get => _selectedDataChangeTrigger;

            set
            {
                if (_selectedDataChangeTrigger != value)
                {
                    // The field changes at once, before the server has accepted the filter, so the
                    // DoWork lambda reads the new trigger from it.
                    _selectedDataChangeTrigger = value;

                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += (object s, DoWorkEventArgs args) =>
                    {
                        // The filter is rebuilt from all three fields, so the current deadband
                        // type and value are sent along with the new trigger.
                        OwnMonitoredItem.Filter = new DataChangeFilter()
                        {
                            Trigger = _selectedDataChangeTrigger,
                            DeadbandType = (uint)_selecteddeadbandtype,
                            DeadbandValue = _deadBandValue
                        };
                        // When the item is disconnected, the filter is only stored on the item and
                        // not applied to the server.
                        if (OwnMonitoredItem.CurrentState != Calrito.Opc.Ua.Client.State.Disconnected)
                        {
                            OwnMonitoredItem.ApplyFilter();
                        }
                    };
                    // BackgroundWorker raises this on the synchronization context that was current
                    // at RunWorkerAsync, so the property change events below go out on that
                    // context.
                    worker.RunWorkerCompleted += (object s, RunWorkerCompletedEventArgs args) =>
                    {
                        // args.Error holds any exception thrown in DoWork, including one from
                        // ApplyFilter.
                        if (args.Error == null)
                        {
                            Subscription.Session.SetSessionIsModified(this);
                            OnPropertyChanged("SelectedDataChangeTrigger");
                            ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.SelectedDataChangeTrigger", "Filter trigger updated successfully.", null);
                        }
                        else
                        {
                            // On error, the trigger field is reloaded from whatever
                            // DataChangeFilter the item now holds.
                            if (OwnMonitoredItem.Filter is DataChangeFilter dataChangeFilter)
                            {
                                _selectedDataChangeTrigger = dataChangeFilter.Trigger;
                            }
                            ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.SelectedDataChangeTrigger", "Filter trigger update error: " + args.Error.Message, args.Error);
                        }
                        // Raised whether or not the update succeeded, so the item's result is
                        // shown either way.
                        OnPropertyChanged("MonitoredItemResult");
                    };
                    worker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// The selected deadband for subscription item filter.
        /// </summary>
        public DeadbandType SelectedDeadBand
        {
            get => _selecteddeadbandtype;

            set
            {
                if (_selecteddeadbandtype != value)
                {
                    // The previous type and value are kept for the rollback in the error branch.
                    DeadbandType previousDeadbandType = _selecteddeadbandtype;
                    double previousDeadBandValue = _deadBandValue;
                    _selecteddeadbandtype = value;
                    //Set default deadband value
                    if (_selecteddeadbandtype == DeadbandType.None)
                    {
                        // Choosing None resets the deadband value to zero and disables its
                        // editing; any other type enables editing and keeps the current value.
                        _deadBandValue = 0;
                        OnPropertyChanged("DeadBandValue");
                        IsEnabledDeadbandValue = false;
                    }
                    else
                    {
                        IsEnabledDeadbandValue = true;
                    }

                    // Sends the full filter, with the unchanged trigger and the possibly reset
                    // value, in the same way as the trigger setter.
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += (object s, DoWorkEventArgs args) =>
                    {
                        OwnMonitoredItem.Filter = new DataChangeFilter()
                        {
                            Trigger = _selectedDataChangeTrigger,
                            DeadbandType = (uint)_selecteddeadbandtype,
                            DeadbandValue = _deadBandValue
                        };
                        if (OwnMonitoredItem.CurrentState != Calrito.Opc.Ua.Client.State.Disconnected)
                        {
                            OwnMonitoredItem.ApplyFilter();
                        }

                    };
                    worker.RunWorkerCompleted += (object s, RunWorkerCompletedEventArgs args) =>
                    {
                        if (args.Error == null)
                        {
                            Subscription.Session.SetSessionIsModified(this);
                            OnPropertyChanged("SelectedDeadBand");
                            ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.SelectedDeadBand", "Filter deadband updated successfully.", null);
                        }
                        else
                        {
                            // The rollback restores the type and value held before the change.
                            _selecteddeadbandtype = previousDeadbandType;
                            _deadBandValue = previousDeadBandValue;
                            // Editing is re-enabled only if the restored type is not None,
                            // matching the rule used when the type is set.
                            IsEnabledDeadbandValue = previousDeadbandType != DeadbandType.None;
                            OnPropertyChanged("DeadBandValue");
                            OnPropertyChanged("SelectedDeadBand");
                            ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.SelectedDeadBand", "Filter deadband update error: " + args.Error.Message, args.Error);
                        }
                        OnPropertyChanged("MonitoredItemResult");
                    };
                    worker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// The deadband value for subscription item filter deadband.
        /// </summary>
        public double DeadBandValue
        {
            get => _deadBandValue;

            set
            {
                // An equal value does nothing, so typing the same number sends no filter to the
                // server.
                if (_deadBandValue != value)
                {
                    _deadBandValue = value;
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += (object s, DoWorkEventArgs args) =>
                    {
                        OwnMonitoredItem.Filter = new DataChangeFilter()
                        {
                            Trigger = _selectedDataChangeTrigger,
                            DeadbandType = (uint)_selecteddeadbandtype,
                            DeadbandValue = _deadBandValue
                        };
                        if (OwnMonitoredItem.CurrentState != Calrito.Opc.Ua.Client.State.Disconnected)
                        {
                            OwnMonitoredItem.ApplyFilter();
                        }
                    };
                    worker.RunWorkerCompleted += (object s, RunWorkerCompletedEventArgs args) =>
                    {
                        if (args.Error == null)
                        {
                            // After success, UpdateOnStateChanged also runs UpdateRevisedValues,
                            // which reloads the trigger, deadband type and value from the item's
                            // filter and raises their change events.
                            UpdateOnStateChanged();
                            Subscription.Session.SetSessionIsModified(this);
                            OnPropertyChanged("DeadBandValue");
                            ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.DeadBandValue", "Filter deadband value updated successfully.", null);
                        }
                        else
                        {
                            // On error, the value field is reloaded from whatever DataChangeFilter
                            // the item now holds.
                            if (OwnMonitoredItem.Filter is DataChangeFilter dataChangeFilter)
                            {
                                _deadBandValue = dataChangeFilter.DeadbandValue;
                            }
                            ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.DeadBandValue", "Filter deadband value update error: " + args.Error.Message, args.Error);
                        }
                        OnPropertyChanged("MonitoredItemResult");
                    };
                    worker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Gets and sets the IsEnabled attribute for the Deadband value
        /// </summary>
        public bool IsEnabledDeadbandValue
        {
            get => _isEnabledDeadbandValue;
            set
            {
                // Raises the change event on every set, even when the value is the same.
                _isEnabledDeadbandValue = value;
                OnPropertyChanged("IsEnabledDeadbandValue");
            }
        }

        /// <summary>
        /// Gets the server time when this instance was updated the last time
        /// </summary>
        public DateTime ServerTimeStamp
        {
            get => _serverTimeStamp; set
            {
                if (_serverTimeStamp != value)
                {
                    _serverTimeStamp = value;
                    OnPropertyChanged("ServerTimeStamp");
                }
            }
        }

        /// <summary>
        /// The target state
        /// </summary>
        public State MonitoredItemTargetState => OwnMonitoredItem.TargetState;

        /// <summary>
        /// Gets the source time when this instance was updated the last time
        /// </summary>
        public DateTime SourceTimeStamp
        {
            get => _sourceTimeStamp; set
            {
                if (_sourceTimeStamp != value)
                {
                    _sourceTimeStamp = value;
                    OnPropertyChanged("SourceTimeStamp");
                }
            }
        }

        /// <summary>
        /// Gets the Value Status Code
        /// </summary>
        public string StatusCode
        {
            get => _statusCode; set
            {
                if (_statusCode != value)
                {
                    _statusCode = value;
                    OnPropertyChanged("StatusCode");
                }
            }
        }

        /// <summary>
        /// Gets the actual state of the instance manager
        /// </summary>
        public StatusCode Result
        {
            get => _result; set
            {
                if (_result != value)
                {
                    _result = value;
                    OnPropertyChanged("Result");
                }
            }
        }

        /// <summary>
        /// Gets the Value
        /// </summary>
        public string Value
        {
            get => _value; set
            {
                if (_value != value)
                {
                    _value = value;
                    // ToolTipValue is raised as well, because its getter falls back to Value when
                    // no tooltip text is set.
                    OnPropertyChanged("Value");
                    OnPropertyChanged("ToolTipValue");
                }
            }
        }

        /// <summary>
        /// Gets the ToolTip Value
        /// </summary>
        public string ToolTipValue
        {
            // An empty or null tooltip text shows Value instead, so scalar values need no tooltip
            // of their own.
            get => !string.IsNullOrEmpty(_toolTipValue) ? _toolTipValue : _value; set
            {
                if (_toolTipValue != value)
                {
                    _toolTipValue = value;
                    OnPropertyChanged("ToolTipValue");
                }
            }
        }

        /// <summary>
        /// Gets the value Type
        /// </summary>
        public string DataType
        {
            get => _dataType; set
            {
                if (_dataType != value)
                {
                    _dataType = value;
                    OnPropertyChanged("DataType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the IsCollectingValues
        /// </summary>
        public bool IsCollectingValues
        {
            get => _isCollectingValues; set
            {
                if (_isCollectingValues != value)
                {
                    _isCollectingValues = value;
                    OnPropertyChanged("IsCollectingValues");
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the base state update first, then loads the data type if it is missing, then copies
        /// the item's revised settings into the display fields; an exception at any step is logged
        /// and the remaining steps are skipped.
        /// </summary>
        internal override void UpdateOnStateChanged()
        {
            try
            {
                base.UpdateOnStateChanged();


                OnPropertyChanged("Id");

                // read datatype when connected.
                if (OwnMonitoredItem.CurrentState != Calrito.Opc.Ua.Client.State.Disconnected
                    && OwnMonitoredItem.AttributeId == Attributes.Value
                    && OwnMonitoredItem.DataType == null)
                {
                    Refresh();
                }

                UpdateRevisedValues();
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "MonitoredItemDisplayItem", ex.Message, ex);
            }
        }

        /// <summary>
        /// Update the values to use the revised values of the server.
        /// </summary>
        public override void UpdateRevisedValues()
        {
            // The fields are written directly instead of through the property setters, so
            // reloading them starts no background filter update; the events raised at the end
            // refresh the bindings in one pass.
            base.UpdateRevisedValues();
            if (OwnMonitoredItem.Filter != null)
            {
                // A filter that is not a DataChangeFilter leaves the current trigger and deadband
                // fields as they are.
                if (OwnMonitoredItem.Filter is DataChangeFilter dataChangeFilter)
                {
                    _selectedDataChangeTrigger = dataChangeFilter.Trigger;
                    _selecteddeadbandtype = (DeadbandType)(int)dataChangeFilter.DeadbandType;
                    _deadBandValue = dataChangeFilter.DeadbandValue;
                    if (_selecteddeadbandtype == DeadbandType.None)
                    {
                        _isEnabledDeadbandValue = false;
                    }
                    else
                    {
                        _isEnabledDeadbandValue = true;
                    }
                }
            }
            else
            {
                // Without a filter, the display falls back to a StatusValue trigger with no
                // deadband and a zero value.
                _selectedDataChangeTrigger = DataChangeTrigger.StatusValue;
                _selecteddeadbandtype = DeadbandType.None;
                _deadBandValue = 0.0;
                _isEnabledDeadbandValue = false;
            }

            _errorString = string.Empty;
            _nodeID = OwnMonitoredItem.NodeId.ToString();

            OnPropertyChanged("OwnMonitoredItem");
            OnPropertyChanged("NodeId");
            OnPropertyChanged("SelectedAttributeId");
            OnPropertyChanged("SelectedDataChangeTrigger");
            OnPropertyChanged("SelectedDeadBand");
            OnPropertyChanged("IsEnabledDeadbandValue");
            OnPropertyChanged("DeadBandValue");
            OnPropertyChanged("MonitoredItemTargetState");
            OnPropertyChanged("DiscardOldest");
            OnPropertyChanged("ConnectedIsSampling");
            OnPropertyChanged("MonitoredItemResult");
            OnPropertyChanged("ActualState");
        }

        #endregion

        protected override void CreateItemInProcessingMode(ExpandedNodeId nodeID, string name)
        {
            // Only the identifier and namespace index of the ExpandedNodeId go into the new
            // NodeId. The attribute id is read from OwnMonitoredItem before the new item is
            // assigned to the field.
            _baseStateManagement = new ClientMonitoredItem(Subscription.Subscription, new NodeId(nodeID.Identifier, nodeID.NamespaceIndex), name, OwnMonitoredItem.AttributeId, null);
            if (OwnMonitoredItem.CurrentState != Calrito.Opc.Ua.Client.State.Disconnected)
            {
                // The first value is read only when the item is not disconnected; in both cases
                // Value and ActualState are raised so the bindings are refreshed.
                Refresh();
            }
            OnPropertyChanged("Value");
            OnPropertyChanged("ActualState");
        }
    }
}
