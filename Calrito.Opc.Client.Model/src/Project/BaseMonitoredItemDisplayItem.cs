using System;
using System.Collections.Generic;
using System.Diagnostics;
using Calrito.Opc.Client.Model.PropertyView.Implementation;
using Opc.Ua;
using Calrito.Opc.Client.Model.Resources;
using Calrito.Opc.Ua.Client;
using Calrito.Opc.Ua.Client.Nodes;
using Calrito.Opc.Client.ControlLibrary.Validation;

namespace Calrito.Opc.Client.Model.Project
{
    /// <summary>
    /// Basic implementation for a <see cref="MonitoredItemDisplayItem"/>.
    /// </summary>
    /// <SubProjectAssemly> Calrito.Opc.Client.Model </SubProjectAssemly>
    public abstract class BaseMonitoredItemDisplayItem : ProjectItemDisplayItem, System.ComponentModel.IDataErrorInfo
    {


        #region Protected Fileds

        /// <summary>
        /// The tree structure object which holds this <see cref="MonitoredItemDisplayItem"/>.
        /// </summary>
        protected ProjectStructure _creator;

        /// <summary>
        /// Boolean to be set to false when the caller had modified one or more properties 
        /// through the IDataErrorInfo interface and he does not want the validator to be called.
        /// </summary>
        protected bool _callThisValidator;
        #endregion


        #region MonitoredItem own Properties

        /// <summary>
        /// The monitored item's nodeId.
        /// </summary>
        protected string _nodeID;

        /// <summary>
        /// The monitored item's attribute id.
        /// </summary>
        private List<AttributeName> _attributeIdList;

        /// <summary>
        /// The monitored item's attribute id.
        /// </summary>
        private AttributeName _selectedAttributeId;

        /// <summary>
        /// The monitored item's subscription.
        /// </summary>
        protected SubscriptionDisplayItem _subscription;

        /// <summary>
        /// The monitored item's sampling interval.
        /// </summary>
        protected int _samplingInterval;

        /// <summary>
        /// The monitored item's queue size.
        /// </summary>
        protected uint _queueSize;

        /// <summary>
        /// Called when the monitoredItem receives events or data changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected abstract void OnNotification(object sender, EventArgs e);

        #endregion


        /// <summary>
        /// Contains an error message if this <see cref="MonitoredItemDisplayItem"/> might be invalid.
        /// </summary>
        protected string _errorString = string.Empty;

        /// <summary>
        /// Contains an error message if the server had revised the sampling interval.
        /// </summary>
        protected string _revisedSamplingIntervalString = string.Empty;

        /// <summary>
        /// Contains an error message if the server had revised the queue size.
        /// </summary>
        protected string _revisedQueueSizeString = string.Empty;

        #region Constructors

         /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="monitoredItem">Its underlying monitoredItem.</param>
        /// <param name="subscription">Its subscription.</param>
        protected BaseMonitoredItemDisplayItem(ClientMonitoredItem monitoredItem, SubscriptionDisplayItem subscription)
            : base(monitoredItem)
        {
            // The selectable attribute list is built once from every identifier the stack knows,
            // cast to AttributeName for display.
            this.AttributeId = new List<AttributeName>();
            foreach (uint attributeId in Attributes.GetIdentifiers())
            {
                this.AttributeId.Add((AttributeName)attributeId);
            }
            _subscription = subscription;
        }


        #endregion


        #region Public methods

        /// <summary>
        /// Initializes this display item based on the knowledge contained in its own monitoredItem object.
        /// </summary>
        public void InitializeFromOwnMonitoredItem()
        {
            // Local copies are refreshed from the monitored item before anything is raised, so
            // bindings read the current values.
            _samplingInterval = OwnMonitoredItem.SamplingInterval;
            _queueSize = OwnMonitoredItem.QueueSize;
            _nodeID = OwnMonitoredItem.NodeId.ToString();
            OnPropertyChanged("SamplingInterval");
            OnPropertyChanged("QueueSize");
            OnPropertyChanged("NodeId");

            // The state is refreshed once before handlers are attached, because a later state
            // change only arrives through the event.
            this.UpdateOnStateChanged();

            //detach in case of a previous call to this method
            OwnMonitoredItem.StateChanged -= new EventHandler(OwnMonitoredItem_StateChanged);
            OwnMonitoredItem.EventsReceived -= new EventHandler<EventsNotificationEventArgs>(this.OnNotification);
            OwnMonitoredItem.DataChangesReceived -= new EventHandler<DataChangesNotificationEventArgs>(this.OnNotification);

            //attach 
            OwnMonitoredItem.StateChanged += new EventHandler(OwnMonitoredItem_StateChanged);
            OwnMonitoredItem.EventsReceived += new EventHandler<EventsNotificationEventArgs>(this.OnNotification);
            OwnMonitoredItem.DataChangesReceived += new EventHandler<DataChangesNotificationEventArgs>(this.OnNotification);

            // This runs last so the revised values come from the item as it stands after all the
            // steps above.
            UpdateRevisedValues();
        }

        /// <summary>
        /// Perform some actions needed before being deleted.
        /// </summary>
        public void DetachEventsBeforeDelete()
        {
            // The handlers are removed only when a monitored item exists; with none there is
            // nothing to detach.
            if (OwnMonitoredItem != null)
            {
                OwnMonitoredItem.StateChanged -= new EventHandler(OwnMonitoredItem_StateChanged);
                OwnMonitoredItem.EventsReceived -= new EventHandler<EventsNotificationEventArgs>(this.OnNotification);
                OwnMonitoredItem.DataChangesReceived -= new EventHandler<DataChangesNotificationEventArgs>(this.OnNotification);
            }
        }

        /// <summary>
        /// Called automatically when the monitoredItem changes its state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OwnMonitoredItem_StateChanged(object sender, EventArgs e)
        {
            this.UpdateOnStateChanged();
        }

        /// <summary>
        /// Sets the tree structure object which holds this <see cref="MonitoredItemDisplayItem"/>.
        /// </summary>
        /// <param name="creator"></param>
        public void SetCreator(ProjectStructure creator)
        {
            _creator = creator;
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// The monitored item's nodeId.
        /// </summary>
        public string NodeId
        {
            get { return _nodeID; }
            set
            {
                NodeId nodeId = null;

                // The raw text is kept even when invalid so the user's input stays visible along
                // with the validation message.
                this._nodeID = value;
                _errorString = string.Empty;
                try
                {
                    nodeId = new NodeId(value);
                }
                catch (Exception e)
                {
                    ApplicationManagement.Log(TraceMasks.StackTrace, "BaseMonitoredItemDisplayItem.NodeId", "Invalid NodeId error: " + e.Message, e);
                    _errorString = ResModel.NodeIdInvalidMsg;
                };
                // The monitored item gets the new NodeId only when parsing succeeded; on a parse
                // error it keeps its previous NodeId.
                if (_errorString == string.Empty)
                {
                    OwnMonitoredItem.NodeId = nodeId;
                }
                // The session is marked modified even when the NodeId was rejected.
                Subscription.Session.SetSessionIsModified(this);
                OnPropertyChanged("NodeId");
            }
        }

        /// <summary>
        /// The alias bound to the monitored item.
        /// </summary>
        public override string Name
        {
            get { return OwnMonitoredItem.DisplayName; }
            set
            {                
                if (OwnMonitoredItem.DisplayName != value)
                {
                    OwnMonitoredItem.DisplayName = value;
                    Subscription.Session.SetSessionIsModified(this);
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The monitored item's id. The id is a number, such as "5".
        /// </summary>
        public uint Id
        {
            get
            {
                return OwnMonitoredItem.ServerHandle;
            }
        }

        /// <summary>
        /// List of possible attribute ids for the monitored items. Mandatory for the xaml interface.
        /// </summary>
        public List<AttributeName> AttributeId
        {
            get { return _attributeIdList; }
            set
            {
                // This compares references, so assigning a new list with the same contents still
                // raises a change.
                if (!(_attributeIdList == value))
                {
                    _attributeIdList = value;
                    OnPropertyChanged("AttributeId");
                }
            }
        }

        /// <summary>
        /// The type of AttributeId set by the user.
        /// </summary>
        public AttributeName SelectedAttributeId
        {
            // The getter reads the monitored item directly, while the setter compares against the
            // cached field, so the two can differ after the item changes on its own.
            get { return (AttributeName)(OwnMonitoredItem.AttributeId); }
            set
            {
                if (_selectedAttributeId != value)
                {
                    _selectedAttributeId = value;
                    OwnMonitoredItem.AttributeId = (uint)_selectedAttributeId;
                    Subscription.Session.SetSessionIsModified(this);
                    OnPropertyChanged("SelectedAttributeId");
                }
            }
        }

        /// <summary>
        /// The subscription this monitored items belongs to.
        /// </summary>
        public SubscriptionDisplayItem Subscription
        {
            get { return _subscription; }
        }

        /// <summary>
        /// The subscription's corresponding <see cref="ClientMonitoredItem"/>.
        /// </summary>
        public ClientMonitoredItem OwnMonitoredItem
        {
            get { return (ClientMonitoredItem)_baseStateManagement; }
        }

        /// <summary>
        /// The result of the monitored item in the live server.
        /// </summary>
        public string MonitoredItemResult
        {
            get
            {
                StatusCode sc = OwnMonitoredItem.Error;
                // The status name is appended only when the error code is not good; a state that
                // matches no branch falls through to the text for Good.
                if (StatusCode.IsGood(sc))
                {
                    if (OwnMonitoredItem.CurrentState == Calrito.Opc.Ua.Client.State.Reporting)
                    {
                        return ResModel.MonitoredItemResultReportingTxt;
                    }
                    else if (OwnMonitoredItem.CurrentState == Calrito.Opc.Ua.Client.State.Sampling && OwnMonitoredItem.ConnectedIsSampling)
                    {
                        return ResModel.MonitoredItemResultSamplingTxt;
                    }
                    else if (OwnMonitoredItem.CurrentState == Calrito.Opc.Ua.Client.State.Sampling && !OwnMonitoredItem.ConnectedIsSampling)
                    {
                        return ResModel.MonitoredItemResultDisabledTxt;
                    }
                    else if (OwnMonitoredItem.CurrentState == Calrito.Opc.Ua.Client.State.Disconnected)
                    {
                        return ResModel.MonitoredItemResultDisconnectedTxt;
                    }
                }
                else
                {
                    if (OwnMonitoredItem.CurrentState == Calrito.Opc.Ua.Client.State.Reporting)
                    {
                        return ResModel.MonitoredItemResultReportingTxt + ", " + StatusCodes.GetBrowseName(OwnMonitoredItem.Error.Code);
                    }
                    else if (OwnMonitoredItem.CurrentState == Calrito.Opc.Ua.Client.State.Sampling && OwnMonitoredItem.ConnectedIsSampling)
                    {
                        return ResModel.MonitoredItemResultSamplingTxt + ", " + StatusCodes.GetBrowseName(OwnMonitoredItem.Error.Code);
                    }
                    else if (OwnMonitoredItem.CurrentState == Calrito.Opc.Ua.Client.State.Sampling && !OwnMonitoredItem.ConnectedIsSampling)
                    {
                        return ResModel.MonitoredItemResultDisabledTxt + ", " + StatusCodes.GetBrowseName(OwnMonitoredItem.Error.Code);
                    }
                    else if (OwnMonitoredItem.CurrentState == Calrito.Opc.Ua.Client.State.Disconnected)
                    {
                        return ResModel.MonitoredItemResultDisconnectedTxt + ", " + StatusCodes.GetBrowseName(OwnMonitoredItem.Error.Code);
                    }
                }
                return StatusCodes.GetBrowseName(StatusCodes.Good);
            }
        }

        /// <summary>
        /// The monitored item's sampling interval.
        /// </summary>
        public int SamplingInterval
        {
            get { return _samplingInterval; }
            set
            {
                if (_samplingInterval != value)
                {
                    // The field is updated at once for the binding, while the slower update of the
                    // monitored item runs on a background worker.
                    _samplingInterval = value;

                    System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
                            
                    bw.DoWork += delegate(object s, System.ComponentModel.DoWorkEventArgs args)
                    {
                        this.SetSamplingInterval(value, true);
                        // When the server did not revise the value, the hint is cleared so no old
                        // revision message stays in the validation text.
                        if (!SetRevisedForSamplingInterval())
                        {
                            _revisedSamplingIntervalString = string.Empty;
                        }
                    };
                    bw.RunWorkerCompleted += delegate(object s, System.ComponentModel.RunWorkerCompletedEventArgs args)
                    {
                        // The completion handler runs after the worker finishes, which raises the
                        // change and the validation message once the revised value is known.
                        SetCompleted("SamplingInterval", true);
                    };
                    bw.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// True if the monitored item had been genuinely set to sampling mode.
        /// </summary>
        public bool ConnectedIsSampling
        {
            get { return OwnMonitoredItem.ConnectedIsSampling; }
            set 
            {
                System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();

                bw.DoWork += delegate(object s, System.ComponentModel.DoWorkEventArgs args)
                {
                    // ConnectedIsSampling is written on the worker; its completion handler marks
                    // the session modified only when that write did not throw.
                    OwnMonitoredItem.ConnectedIsSampling = value;
                };
                bw.RunWorkerCompleted += delegate(object s, System.ComponentModel.RunWorkerCompletedEventArgs args)
                {
                    if (args.Error == null)
                    {
                        Subscription.Session.SetSessionIsModified(this);
                        this.OnPropertyChanged("ConnectedIsSampling");
                        this.OnPropertyChanged("MonitoredItemResult");
                        ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.ConnectedIsSampling", "ConnectedIsSampling updated successfully.", null);
                    }
                    else
                    {
                        ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ConnectedIsSampling", 
                            "ConnectedIsSampling update error: " + args.Error.Message, args.Error);
                    }
                };
                bw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The monitored item's queue size.
        /// </summary>
        public uint QueueSize
        {
            get { return _queueSize; }
            set
            {
                if (_queueSize != value)
                {
                    // This mirrors SamplingInterval: the field changes first, then the monitored
                    // item is updated in the background.
                    _queueSize = value;

                    System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();

                    bw.DoWork += delegate(object s, System.ComponentModel.DoWorkEventArgs args)
                    {
                        this.SetQueueSize(value, true);
                        if (!SetRevisedForQueueSize())
                        {
                            _revisedQueueSizeString = string.Empty;
                        }
                    };
                    bw.RunWorkerCompleted += delegate(object s, System.ComponentModel.RunWorkerCompletedEventArgs args)
                    {
                        SetCompleted("QueueSize", true);
                    };
                    bw.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Set to true if the can discard the oldest value in case it has custom queue set.
        /// </summary>
        public bool DiscardOldest
        {
            get { return OwnMonitoredItem.DiscardOldest; }
            set
            {
                System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();

                bw.DoWork += delegate(object s, System.ComponentModel.DoWorkEventArgs args)
                {
                    this.SetDiscardOldest(value, true);
                };
                bw.RunWorkerCompleted += delegate(object s, System.ComponentModel.RunWorkerCompletedEventArgs args)
                {
                    SetCompleted("DiscardOldest", true);
                };
                bw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Sets the discard oldest value on the corresponding monitoredItem.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showLog"></param>
        public bool SetDiscardOldest(bool value, bool showLog)
        {
            try
            {
                OwnMonitoredItem.DiscardOldest = value;
                if (showLog)
                {
                    ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.DiscardOldest", "Discard oldest updated successfully.", null);
                }
                return true;
            }
            catch (Exception e)
            {
                ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.DiscardOldest",
                    "Discard oldest update error: " + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Sets the queue size on the corresponding monitoredItem.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showLog"></param>
        public bool SetQueueSize(uint value, bool showLog)
        {
            try
            {
                OwnMonitoredItem.QueueSize = value;
                if (showLog)
                {
                    ApplicationManagement.Log(TraceMasks.Information, "monitoredItemDisplayItem.QueueSize", "Queue size updated successfully.", null);
                }
                return true;
            }
            catch (Exception e)
            {
                // On failure the local field falls back to the value the monitored item actually
                // holds, undoing the optimistic change made by the setter.
                _queueSize = OwnMonitoredItem.QueueSize;
                ApplicationManagement.Log(TraceMasks.Error, "monitoredItemDisplayItem.QueueSize",
                    "Queue size update error: " + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Sets the queuesize for revised.
        /// </summary>
        /// <returns></returns>
        public bool SetRevisedForQueueSize()
        {
            bool revision = false;
            // While disconnected the server has revised nothing, so the requested value is kept
            // and no hint is produced.
            if (OwnMonitoredItem.CurrentState == Calrito.Opc.Ua.Client.State.Disconnected)
            {
                _queueSize = OwnMonitoredItem.QueueSize;
            }
            else
            {
                if (OwnMonitoredItem.QueueSize != OwnMonitoredItem.RevisedQueueSize)
                {
                    // The hint records the requested size, while the field takes the revised one.
                    // For example, a request of 0 revised to 1 shows 1 with the message "Value 0
                    // revised by the server."
                    _revisedQueueSizeString = OwnMonitoredItem.QueueSize.ToString();
                    revision = true;
                }
                else
                {
                    _revisedQueueSizeString = string.Empty;
                }
                this._queueSize = OwnMonitoredItem.RevisedQueueSize;
                OnPropertyChanged("QueueSize");
            }
            return revision;
        }

        /// <summary>
        /// Sets the sampling interval on the corresponding monitoredItem.
        /// </summary>
        public bool SetSamplingInterval(int value, bool showLog)
        {
            try
            {
                OwnMonitoredItem.SamplingInterval = value;
                if (showLog)
                {
                    ApplicationManagement.Log(TraceMasks.Information, "monitoredItemDisplayItem.SamplingInterval", 
                        "Sampling interval updated successfully.", null);
                }
                return true;
            }
            catch (Exception e)
            {
                // On failure the local interval falls back to the monitored item's own value, so
                // the UI does not show a value that was never applied.
                _samplingInterval = OwnMonitoredItem.SamplingInterval;
                ApplicationManagement.Log(TraceMasks.Error, "monitoredItemDisplayItem.SamplingInterval",
                    "Sampling interval update error: " + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Sets the sampling interval for revised.
        /// </summary>
        /// <returns></returns>
        public bool SetRevisedForSamplingInterval()
        {
            bool revision = false;
            if (OwnMonitoredItem.CurrentState == Calrito.Opc.Ua.Client.State.Disconnected)
            {
                _samplingInterval = OwnMonitoredItem.SamplingInterval;
            }
            else
            {
                if (OwnMonitoredItem.SamplingInterval != OwnMonitoredItem.RevisedSamplingInterval)
                {
                    _revisedSamplingIntervalString = OwnMonitoredItem.SamplingInterval.ToString();
                    revision = true;
                }
                else
                {
                    _revisedSamplingIntervalString = string.Empty;
                }
                // The revised interval arrives as a different type and is cast to int here.
                this._samplingInterval = (int)OwnMonitoredItem.RevisedSamplingInterval;
            }
            // Unlike the queue size path, the change is raised here in both branches, the
            // disconnected one included.
            OnPropertyChanged("SamplingInterval");
            return revision;
        }

        /// <summary>
        /// Helper method.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="callValidator"></param>
        public void SetCompleted(string propertyName, bool callValidator)
        {
            // The validator flag holds the caller's choice only while the change notification
            // runs, then goes back to true for later changes.
            _callThisValidator = callValidator;
            OnPropertyChanged(propertyName);
            _callThisValidator = true;
            Subscription.Session.SetSessionIsModified(this);
        }

        /// <summary>
        /// Takes the revised informations of the monitored item and sets them on this.
        /// </summary>
        public virtual void UpdateRevisedValues()
        {
            SetRevisedForSamplingInterval();
            SetRevisedForQueueSize();
            OnPropertyChanged("SamplingInterval");
            OnPropertyChanged("QueueSize");
        }
        #endregion


        #region IDataErrorInfo Members
        
        /// <summary>
        /// The property error of IDataErrorInfo.
        /// </summary>
        public string Error
        {
            // The per-column messages are joined with no separator, and an empty result means
            // every column is valid.
            get { return this["NodeId"] + this["SamplingInterval"] + this["QueueSize"]; }
        }

        /// <summary>
        /// The indexer error of IDataErrorInfo. Returns an error if any.
        /// </summary>
        /// <param name="columnName">The name of the TextBox item to be validated.</param>
        /// <returns>An error if the property is invalid.</returns>
        public string this[string columnName]
        {
            
            get
            {
                string result = string.Empty;
                if (columnName == "NodeId")
                {
                    if (this._errorString != string.Empty)
                    {
                        // An invalid NodeId gets the non-applicable prefix, while a value revised
                        // by the server further down uses the applicable one, so each carries a
                        // different validation severity.
                        result = ControlLibrary.Validation.ValidationResultPrefixes.InvalidNonAplicablePrefix + this._errorString;
                    }
                }
                else if (columnName == "SamplingInterval")
                {
                    if (_revisedSamplingIntervalString != string.Empty)
                    {
                        string samplingIntervalRevisedString = string.Format("Value {0} revised by the server.", _revisedSamplingIntervalString);
                        result = ControlLibrary.Validation.ValidationResultPrefixes.InvalidApplicablePrefix + samplingIntervalRevisedString;
                    }
                }
                else if (columnName == "QueueSize")
                {
                    if (_revisedQueueSizeString != string.Empty)
                    {
                        string queueSizeRevisedString = string.Format("Value {0} revised by the server.", _revisedQueueSizeString);
                        result = ControlLibrary.Validation.ValidationResultPrefixes.InvalidApplicablePrefix + queueSizeRevisedString;
                    }
                }
                return result;
            }
        }
        #endregion

        #region Processing
        /// <summary>
        /// Signals the start of a processing operation on this monitored item, updating tree UI and starting a background thread to perform needed operations.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="displayName"></param>
        public void StartProcessing(ExpandedNodeId nodeId, string displayName)
        {
            //process item with supplied info
            IsProcessing = true;

            KeyValuePair<string, ExpandedNodeId> dataPair = new KeyValuePair<string, ExpandedNodeId>(displayName, nodeId);
            System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();

            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(BackgroundWorkerForProcessing_DoWork);
            bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(BackgroundWorkerForProcessing_RunWorkerCompleted);
            bw.RunWorkerAsync(dataPair);
        }

        /// <summary>
        /// Performs needed work in background thread after calling <see cref="StartProcessing(ExpandedNodeId,string)"/>.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorkerForProcessing_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The item is deleted from the subscription first and then created again with the new
            // node; the delete runs on the worker thread.
            Subscription.Subscription.DeleteItems(new List<ClientMonitoredItem>() { OwnMonitoredItem });

            KeyValuePair<string, ExpandedNodeId> dataPair = (KeyValuePair<string, ExpandedNodeId>)e.Argument;
            CreateItemInProcessingMode(dataPair.Value, dataPair.Key);

            // Reinitializing attaches the handlers to the recreated item, so it must follow the
            // creation step.
            InitializeFromOwnMonitoredItem();
        }

        /// <summary>
        /// Creates a new monitored item for this project item for processing operations.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="displayName"></param>
        protected virtual void CreateItemInProcessingMode(ExpandedNodeId nodeId, string displayName)
        {
        }

        /// <summary>
        /// Finishes processing after the individual item's background work.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorkerForProcessing_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The processing flag and the change notifications are raised even when the work
            // failed, so the tree always leaves the processing state.
            IsProcessing = false;
            
            OnPropertyChanged("ActualState");
            OnPropertyChanged("Name");
            OnPropertyChanged("Id");
            OnPropertyChanged("NodeId");
            OnPropertyChanged("SamplingInterval");
            OnPropertyChanged("QueueSize");
            OnPropertyChanged("MonitoredItemResult");

            if (e.Error != null)
            {
                ApplicationManagement.Log(TraceMasks.Error, "MonitoredItemDisplayItem", "Unexpected error creating monitored item: " + e.Error.Message, e.Error);
                return;
            }
        }

        #endregion
    }
}
