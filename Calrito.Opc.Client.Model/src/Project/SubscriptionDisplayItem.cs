/*
 * Presents a ClientSubscription as an editable item in the project tree. Edits to its settings are
 * written to the subscription on a BackgroundWorker, and for most of them a successful write runs
 * SetRevised, which refreshes the cached values and their revision texts. While the subscription
 * is not disconnected, the cached publishing interval, keep-alive count and lifetime count show
 * the server-revised values. When the server changed a requested value, the IDataErrorInfo indexer
 * reports the value that was asked for. The constructor hooks the subscription's StateChanged and
 * the application settings' PropertyChanged events, and DetachEvents must be called to unhook
 * both.
 */
namespace Calrito.Opc.Client.Model.Project
{
    using global::Opc.Ua;
    using Calrito.Opc.Client.ControlLibrary.Validation;
    using Calrito.Opc.Client.Converters;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Client;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Client.ControlLibrary;

    /// <summary>
    /// Wrapper class for Subscription
    /// </summary>
    public class SubscriptionDisplayItem : ProjectItemDisplayItem, IDataErrorInfo
    {
        #region Fields
        /// <summary>
        /// Owning session; the Name setter and every successful background write call its
        /// SetSessionIsModified with this item.
        /// </summary>
        private SessionDisplayItem _session;
        /// <summary>
        /// Cached values returned by the PublishingInterval, MaxKeepAliveCount and LifetimeCount
        /// getters. Only the constructor, SetRevised and the failure path of each setter write
        /// them, so a setter does not change what its getter returns until the background write
        /// completes.
        /// </summary>
        private int _publishingInterval;
        private uint _maxKeepAliveCount;
        private uint _lifetimeCount;
        private ObservableCollection<TimestampsToReturn> _listTimestampsToReturn;
        /// <summary>
        /// Each holds, as text, the value the client requested when the server revised it to
        /// something else, and is empty otherwise; the indexer turns a non-empty one into a
        /// message.
        /// </summary>
        private string _revisedPublishingInterval = string.Empty;
        private string _revisedMaxKeepAliveCount = string.Empty;
        private string _revisedLifeTimeCount = string.Empty;
        #endregion Fields

        #region Constructors        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="subscription"></param>
        /// <param name="session"></param>
        internal SubscriptionDisplayItem(ClientSubscription subscription, SessionDisplayItem session)
            : base(subscription)
        {
            // Children are shown in pages of MaxDisplayedMI items;
            // ApplicationSettings_PropertyChanged keeps this size in step with the setting.
            ChildrenItems = new SmartObservableCollection<BaseDisplayItem>(true);
            ChildrenItems.ItemsPageSize = ApplicationManagement.ApplicationSettings.MaxDisplayedMI;
            TempChildrenItems = new List<BaseDisplayItem>();
            _session = session;
            // Seeded with the requested values; SetRevised below replaces them with the revised
            // ones if the subscription is already not disconnected.
            _publishingInterval = Subscription.PublishingInterval;
            _maxKeepAliveCount = Subscription.MaxKeepAliveCount;
            _lifetimeCount = Subscription.LifeTimeCount;
            ListTimestampsToReturn = new ObservableCollection<TimestampsToReturn>();

            // Every member of TimestampsToReturn becomes a choice for the TimestampsToReturn
            // property.
            foreach (TimestampsToReturn ttr in Enum.GetValues(typeof(TimestampsToReturn)))
            {
                ListTimestampsToReturn.Add(ttr);
            }
            // The handler is attached before the first UpdateOnStateChanged, so later state
            // changes keep the item current. That first call runs while ChildrenItems is still
            // empty, so only this item is refreshed.
            Subscription.StateChanged += Subscription_StateChanged;
            UpdateOnStateChanged();

            // This subscription to the long-lived settings object is removed only by DetachEvents.
            ApplicationManagement.ApplicationSettings.PropertyChanged += ApplicationSettings_PropertyChanged;
            SetRevised();
            ApplicationManagement.Log(
                TraceMasks.CalritoOpcUaClient,
                null,
                string.Format("Subscription '{0}' created for session '{1}'.", subscription.DisplayName, session.Name),
                null);
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the subscription.
        /// </summary>
        /// <value>The subscription.</value>
        public ClientSubscription Subscription
        {
            get { return (ClientSubscription)_baseStateManagement; }
        }

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>The session.</value>
        public SessionDisplayItem Session
        {
            get { return _session; }
        }

        /// <summary>
        /// Gets or sets the children items
        /// </summary>
        public SmartObservableCollection<BaseDisplayItem> ChildrenItems { get; set; }

        /// <summary>
        /// Gets or sets the cached list of children items
        /// </summary>
        internal List<BaseDisplayItem> TempChildrenItems { get; set; }
        #endregion Properties

        #region IDisplayableItem
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return Subscription.DisplayName;
            }
            set
            {
                // Only a real rename writes through to the subscription, marks the session
                // modified and raises Name.
                if (Subscription.DisplayName != value)
                {
                    Subscription.DisplayName = value;
                    Session.SetSessionIsModified(this);
                    OnPropertyChanged("Name");
                }
            }
        }
        #endregion IDisplayableItem

        #region Public properties
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public virtual uint Id
        {
            get { return Subscription.Id; }
        }

        /// <summary>
        /// Gets or sets the PublishingInterval.
        /// </summary>
        /// <value>The PublishingInterval.</value>
        public virtual int PublishingInterval
        {
            // Returns the cached value, which is the server-revised interval while the
            // subscription is not disconnected.
            get { return _publishingInterval; }
            set
            {
                // The setter has no equality check and changes nothing itself. The write runs on a
                // worker thread, and RunWorkerCompleted runs on the context that started the
                // worker, which is the UI thread when the setter runs there.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += delegate(object s, DoWorkEventArgs args)
                                    {
                                        Subscription.PublishingInterval = value;
                                    };

                worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
                                                {
                                                    if (args.Error == null)
                                                    {
                                                        // SetRevised re-reads all three cached values from
                                                        // the subscription and raises their change
                                                        // notifications, so the new or server-revised value
                                                        // reaches the view here.
                                                        SetRevised();
                                                        Session.SetSessionIsModified(this);
                                                        ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.PublishingInterval", "Publishing interval updated successfully.", null);
                                                    }
                                                    else
                                                    {
                                                        // On failure the cache is reset to the
                                                        // subscription's current value and the error is
                                                        // logged; no change notification is raised on this
                                                        // path.
                                                        _publishingInterval = Subscription.PublishingInterval;
                                                        ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.PublishingInterval", args.Error.Message, args.Error);
                                                    }
                                                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Gets or sets the MaxKeepAliveCount.
        /// </summary>
        /// <value>The MaxKeepAliveCount.</value>
        public virtual uint MaxKeepAliveCount
        {
            get { return _maxKeepAliveCount; }
            set
            {
                // Same background pattern as PublishingInterval: the cached value changes only
                // when SetRevised or the failure path below runs.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += delegate(object s, DoWorkEventArgs args)
                                    {
                                        Subscription.MaxKeepAliveCount = value;
                                    };

                worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
                                                {
                                                    if (args.Error == null)
                                                    {
                                                        SetRevised();
                                                        Session.SetSessionIsModified(this);
                                                        ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.MaxKeepAliveCount", "MaxKeepAliveCount updated successfully.", null);
                                                    }
                                                    else
                                                    {
                                                        // Restores the cache from the subscription after a
                                                        // failed write, without raising a notification.
                                                        _maxKeepAliveCount = Subscription.MaxKeepAliveCount;
                                                        ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.MaxKeepAliveCount", args.Error.Message, args.Error);
                                                    }
                                                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Gets or sets the LifetimeCount.
        /// </summary>
        /// <value>The LifetimeCount.</value>
        public virtual uint LifetimeCount
        {
            get { return _lifetimeCount; }
            set
            {
                // Same background pattern; if the server revises the lifetime count, this is
                // reported through the LifetimeCount column of the indexer.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += delegate(object s, DoWorkEventArgs args)
                                    {
                                        Subscription.LifeTimeCount = value;
                                    };

                worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
                                                {
                                                    if (args.Error == null)
                                                    {
                                                        // On success the lifetime cache is refreshed
                                                        // together with the other two by SetRevised.
                                                        SetRevised();
                                                        Session.SetSessionIsModified(this);
                                                        ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.LifetimeCount", "LifetimeCount updated successfully", null);
                                                    }
                                                    else
                                                    {
                                                        // A failed write leaves the cache at the
                                                        // subscription's current lifetime count.
                                                        _lifetimeCount = Subscription.LifeTimeCount;
                                                        ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.LifetimeCount", args.Error.Message, args.Error);
                                                    }
                                                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Refreshes the three cached values and their revision texts from the subscription and
        /// raises a notification for each, whether or not it changed. While disconnected, each
        /// cache takes the requested value and the revision text is left as it was. Otherwise the
        /// cache takes the revised value, and the text holds the requested value if the two differ.
        /// Example: requesting LifetimeCount 10 that the server revises to 30 leaves _lifetimeCount
        /// at 30 and _revisedLifeTimeCount at "10", so the indexer reports "Value 10 revised by the
        /// server."
        /// </summary>
        private void SetRevised()
        {
            if (Subscription.CurrentState == State.Disconnected)
            {
                _lifetimeCount = Subscription.LifeTimeCount;
            }
            else
            {
                // Cleared first, so an earlier revision does not remain once the server accepts
                // the requested value.
                _revisedLifeTimeCount = string.Empty;

                if (Subscription.LifeTimeCount != Subscription.RevisedLifeTimeCount)
                {
                    // The requested value is kept as text for the LifetimeCount message.
                    _revisedLifeTimeCount = Subscription.LifeTimeCount.ToString();
                }
                _lifetimeCount = Subscription.RevisedLifeTimeCount;
            }

            OnPropertyChanged("LifetimeCount");

            if (Subscription.CurrentState == State.Disconnected)
            {
                _maxKeepAliveCount = Subscription.MaxKeepAliveCount;
            }
            else
            {
                _revisedMaxKeepAliveCount = string.Empty;

                if (Subscription.MaxKeepAliveCount != Subscription.RevisedMaxKeepAliveCount)
                {
                    // The requested keep-alive count is kept as text for the MaxKeepAliveCount
                    // message.
                    _revisedMaxKeepAliveCount = Subscription.MaxKeepAliveCount.ToString();
                }
                _maxKeepAliveCount = Subscription.RevisedMaxKeepAliveCount;
            }

            OnPropertyChanged("MaxKeepAliveCount");
            
            if (Subscription.CurrentState == State.Disconnected)
            {
                _publishingInterval = Subscription.PublishingInterval;
            }
            else
            {
                _revisedPublishingInterval = string.Empty;

                if (Subscription.PublishingInterval != Subscription.RevisedPublishingInterval)
                {
                    // The requested interval is kept as text for the PublishingInterval message.
                    _revisedPublishingInterval = Subscription.PublishingInterval.ToString();
                }
                // The revised interval is cast to int to fit the cached field.
                _publishingInterval = (int)Subscription.RevisedPublishingInterval;
            }

            OnPropertyChanged("PublishingInterval");

        }

        /// <summary>
        /// Gets or sets the MaxNotificationsPerPublish.
        /// </summary>
        /// <value>The MaxNotificationsPerPublish.</value>
        public virtual uint MaxNotificationsPerPublish
        {
            // Read live from the subscription rather than cached, so nothing needs restoring when
            // a write fails.
            get { return Subscription.MaxNotificationsPerPublish; }
            set
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += delegate(object s, DoWorkEventArgs args)
                                    {
                                        Subscription.MaxNotificationsPerPublish = value;
                                    };

                worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
                                                {
                                                    if (args.Error == null)
                                                    {
                                                        // SetRevised also re-raises the three cached
                                                        // properties; this property's own notification
                                                        // follows.
                                                        SetRevised();
                                                        Session.SetSessionIsModified(this);
                                                        OnPropertyChanged("MaxNotificationsPerPublish");
                                                        ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.MaxNotificationsPerPublish", "Max Notifications per Publish updated successfully.", null);
                                                    }
                                                    else
                                                    {
                                                        // Failures are logged under the Information mask,
                                                        // and the value shown stays the subscription's
                                                        // current one.
                                                        ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.MaxNotificationsPerPublish", args.Error.Message, args.Error);
                                                    }
                                                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Gets or sets the Priority.
        /// </summary>
        /// <value>The Priority.</value>
        public virtual byte Priority
        {
            // Read live; a Priority of 0 makes the indexer return a warning for this column.
            get { return Subscription.Priority; }
            set
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += delegate(object s, DoWorkEventArgs args)
                                    {
                                        Subscription.Priority = value;
                                    };

                worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
                                                {
                                                    if (args.Error == null)
                                                    {
                                                        SetRevised();
                                                        Session.SetSessionIsModified(this);
                                                        OnPropertyChanged("Priority");
                                                        ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.Priority", "Priority updated successfully.", null);
                                                    }
                                                    else
                                                    {
                                                        // As with MaxNotificationsPerPublish, a failed write
                                                        // is logged under Information and nothing is
                                                        // restored.
                                                        ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.Priority", args.Error.Message, args.Error);
                                                    }
                                                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Gets or sets the TimestampsToReturn.
        /// </summary>
        /// <value>The TimestampsToReturn.</value>
        public virtual TimestampsToReturn TimestampsToReturn
        {
            get { return Subscription.TimestampsToReturn; }
            set
            {
                // Same background write, but completion does not call SetRevised; only
                // TimestampsToReturn is notified.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += delegate(object s, DoWorkEventArgs args)
                                    {
                                        Subscription.TimestampsToReturn = value;
                                    };

                worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
                                                {
                                                    if (args.Error == null)
                                                    {
                                                        Session.SetSessionIsModified(this);
                                                        OnPropertyChanged("TimestampsToReturn");
                                                        ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.TimestampsToReturn", "TimestampsToReturn updated successfully.", null);
                                                    }
                                                    else
                                                    {
                                                        ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.TimestampsToReturn", args.Error.Message, args.Error);
                                                    }
                                                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Gets or sets the listTimestampsToReturn.
        /// </summary>
        /// <value>The listTimestampsToReturn.</value>
        public ObservableCollection<TimestampsToReturn> ListTimestampsToReturn
        {
            get { return _listTimestampsToReturn; }
            set
            {
                if (_listTimestampsToReturn != value)
                {
                    _listTimestampsToReturn = value;
                    OnPropertyChanged("ListTimestampsToReturn");
                }
            }
        }
       
        /// <summary>
        /// Derived from the name of the subscription's state: "True" only when it is Active,
        /// "False" for any other state. It has no setter and is refreshed by the notification
        /// raised in UpdateOnStateChanged.
        /// </summary>
        public virtual string PublishingEnabeld
        {
            get
            {
                var state = Subscription.CurrentState.ToString();

                if (state == "Active")
                {
                    return "True";
                }

                return "False";
            }
        }
        #endregion


        #region Public methods

        /// <summary>
        /// Updates the item on state changed.
        /// </summary>
        internal override void UpdateOnStateChanged()
        {
            // Refreshes the base item, then every child that is a ProjectItemDisplayItem, then the
            // cached values through SetRevised, then Id and PublishingEnabeld. Any exception is
            // logged and not rethrown, so it does not reach the code raising StateChanged.
            try
            {
                base.UpdateOnStateChanged();

                // update display item on the tree, the children items also call update on state changed
                foreach (var childrenItem in ChildrenItems)
                {
                    // Only ProjectItemDisplayItem children are refreshed; other display items are
                    // skipped.
                    if (childrenItem is ProjectItemDisplayItem)
                    {
                        ((ProjectItemDisplayItem)childrenItem).UpdateOnStateChanged();
                    }
                }

                SetRevised();

                // Id and PublishingEnabeld have no setters, so their change is announced here
                // after each state change.
                OnPropertyChanged("Id");
                OnPropertyChanged("PublishingEnabeld");
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "SubscriptionDisplayItem", ex.Message, ex);
            }
        }

        #endregion

        #region IDataErrorInfo Members
        /// <summary>
        /// Always empty: errors are reported per property, through the indexer only.
        /// </summary>
        public string Error
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Returns a message with ValidationResultPrefixes.InvalidApplicablePrefix for a
        /// server-revised PublishingInterval, MaxKeepAliveCount or LifetimeCount, or for a Priority
        /// of 0. Any other column, or no revision, gives an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "PublishingInterval")
                {
                    if (_revisedPublishingInterval != string.Empty)
                    {

                        string message =
                                        "Value " + _revisedPublishingInterval + " revised by the server.";
                        // Example: an interval of 500 requested and revised to 1000 gives the
                        // prefix followed by "Value 500 revised by the server."
                        return ValidationResultPrefixes.InvalidApplicablePrefix + message;
                    }

                }
                else if (columnName == "MaxKeepAliveCount")
                {
                    if (_revisedMaxKeepAliveCount != string.Empty)
                    {
                        string message =
                                        "Value " + _revisedMaxKeepAliveCount + " revised by the server.";
                        return ValidationResultPrefixes.InvalidApplicablePrefix + message;
                    }
                }
                else if (columnName == "LifetimeCount")
                {
                    if (_revisedLifeTimeCount != string.Empty)
                    {
                        string message =
                        "Value " + _revisedLifeTimeCount + " revised by the server.";
                        return ValidationResultPrefixes.InvalidApplicablePrefix + message;
                    }
                }
                else if (columnName == "Priority")
                {
                    // Priority is read from the subscription each time, so this check follows the
                    // latest successful write.
                    if (Priority == 0)
                    {
                        string message = "Subscription may receive data at a faster or slower frequency than expected.";

                        return ValidationResultPrefixes.InvalidApplicablePrefix + message;
                    }
                }

                return String.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Called to detach events
        /// </summary>
        internal void DetachEvents()
        {
            // Removes both handlers added by the constructor; without this the settings object and
            // the subscription keep references to this item and keep calling into it after it is
            // discarded.
            ApplicationManagement.ApplicationSettings.PropertyChanged -= ApplicationSettings_PropertyChanged;
            Subscription.StateChanged -= Subscription_StateChanged;
        }


        #region Events

        /// <summary>
        /// Handles the StateChanged event of the Subscription control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void Subscription_StateChanged(object sender, EventArgs e)
        {
            // Each state change of the subscription refreshes this item and its children.
            UpdateOnStateChanged();
        }

        /// <summary>
        /// Handles Property events emited by the ApplicationSettings object.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ApplicationSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the MaxDisplayedMI setting matters here; all other settings changes
            // are ignored.
            if (e.PropertyName == "MaxDisplayedMI")
            {
                ChildrenItems.ItemsPageSize = ApplicationManagement.ApplicationSettings.MaxDisplayedMI;
            }
        }
        #endregion
    }
}
