//-----------------------------------------------------------------------------
// Filename    : MessageLogViewmodel.cs
// Version     : 2.30
// Description : This file contains the MessageLog View Model.
//-----------------------------------------------------------------------------
//-----------------------------------------------------------------------------
// Namespace declarations
//-----------------------------------------------------------------------------
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Timers;
using System.Threading;
using System.Windows.Threading;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.MVVM;
using Microsoft.Practices.Prism.Commands;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.MessageLog.Resources;
using Calrito.Opc.Client.MessageLog.Model;
using Calrito.Opc.Client.Model.Interfaces;
using Calrito.Opc.Client.ControlLibrary;

//-----------------------------------------------------------------------------
//! \brief Calrito.Opc.Client.MessageLog namespace.
//-----------------------------------------------------------------------------
namespace Calrito.Opc.Client.MessageLog
{
    //-----------------------------------------------------------------
    // MessageLogViewModel
    //-----------------------------------------------------------------
    //! \brief This class defines the MessageLog View Model. 
    public sealed class MessageLogViewModel : BaseToolViewModel, IMessageLogViewModel
    {
        //---------------------------------------------------------------------
        // Private Members
        //---------------------------------------------------------------------
        private const Int32 MAX_MESSAGE_LOGS = 25000;
        /// <summary>
        /// Held here and read by the selection setter and OnWindowActivated, which write the active
        /// window's title and selected text into it; both assume it has been set before a selection
        /// changes or the window activates.
        /// </summary>
        private ProjectStructure _projectStructure;
        private bool _isCloseMessageLogView;
        private const string _helpTopic = "Log and Diagnostic Messages";
        /// <summary>
        /// A default DateTime, whose TimeOfDay is zero; FilterMessageLogEntries compares time
        /// limits with it, so a limit of exactly midnight counts as "no time limit".
        /// </summary>
        private DateTime ZeroTime = new DateTime();
        private List<TraceMasks> _traceMasksList;
        /// <summary>
        /// Guards MessageLogEntriesQueue, which Application_TraceEvent fills on whatever thread
        /// raises the trace event while displayLogs drains it on the dispatcher thread.
        /// </summary>
        object logLockGuard = new object();
        private System.Collections.ObjectModel.ObservableCollection<FlagsEnumValueOption> _messageLogTraceMaskOptions;
        /// <summary>
        /// Every tick moves the queued entries into a displayed collection; see displayLogs.
        /// </summary>
        private System.Timers.Timer logUpdateTimer;
        /// <summary>
        /// Backing field for SelectedMessageLogEntryDisplay; null means nothing is selected.
        /// </summary>
        private IMessageLogEntryDisplay _selectedmessageLogEntryDisplay = null;
        // filter properties for message log view
        private ListCollectionView _filteredMessageLogEntries;
        /// <summary>
        /// Stored and reported to the view only; nothing in this class sorts by it.
        /// </summary>
        private System.ComponentModel.ListSortDirection _lastSortDirection;
        /// <summary>
        /// When true, FilterMessageLogEntries bounds entries by date plus time of day, building the
        /// bounds from the date limits and the time limits together.
        /// </summary>
        private Boolean _dateTimeOfEntryFiltered = false;
        /// <summary>
        /// Only the hour, minute and second of the two time limits are used;
        /// FilterMessageLogEntries takes the day from the matching date limit.
        /// </summary>
        private DateTime _timeOfEntryLowerRangeLimit;
        private DateTime _timeOfEntryUpperRangeLimit;
        private Boolean _dateOfEntryFiltered = false;
        /// <summary>
        /// Both date limits start at the date the view model was built, so turning on date
        /// filtering at once shows only that day's entries.
        /// </summary>
        private DateTime _dateOfEntryLowerRangeLimit = DateTime.Today;
        private DateTime _dateOfEntryUpperRangeLimit = DateTime.Today;
        /// <summary>
        /// Filter flags decide whether a rule applies; the matching value fields can change without
        /// effect while their flag is false.
        /// </summary>
        private Boolean _traceMasksFiltered = false;
        /// <summary>
        /// A bit set; an entry passes when it shares at least one bit with it. Rebuilt from the
        /// checked trace mask options by messageLogTraceMaskOption_PropertyChanged.
        /// </summary>
        private TraceMasks _traceMasksFilter;
        private Boolean _messageTextFiltered = false;
        /// <summary>
        /// Matched as a case-insensitive substring; the empty default matches every message.
        /// </summary>
        private String _messageTextFilter = String.Empty;
        private Boolean _threadIdFiltered = false;
        /// <summary>
        /// Compared with the entry's thread id in its decimal text form; null or empty lets every
        /// entry through.
        /// </summary>
        private String _threadIdFilter;
        /// <summary>
        /// Command fields are created on first read of their properties.
        /// </summary>
        private DelegateCommand<object> _removeFiltersCommand;
        private DelegateCommand<object> _deleteCommand;
        private DelegateCommand<object> _copyCommand;

        //---------------------------------------------------------------------
        // MessageLogViewModel Constructor
        //---------------------------------------------------------------------
        //! \brief MessageLogViewModel Constructor
        //!
        //! \return Nothing.
        public MessageLogViewModel()
        {
            // start tracing registration
            global::Opc.Ua.Tracing.Instance.TraceEventHandler += Application_TraceEvent;

            // Create the MessageLogEntries collection
            MessageLogEntries = new SmartObservableCollection<IMessageLogEntryDisplay>(false);
            // The displayed collection and the pending queue share the same limit,
            // MaxDisplayedLogEntries; ApplicationSettings_PropertyChanged keeps both in step when
            // the setting changes.
            MessageLogEntries.MaxEntries = ApplicationManagement.ApplicationSettings.MaxDisplayedLogEntries;

            // Take action when ApplicationSettings.MessageLogTraceMask changes
            ApplicationManagement.ApplicationSettings.PropertyChanged += ApplicationSettings_PropertyChanged;
            
            // Pending entries gathered by Application_TraceEvent wait here until the next timer
            // tick hands them to a displayed collection.
            MessageLogEntriesQueue = new Queue<IMessageLogEntryDisplay>();
            MessageLogEntriesMaxSize = ApplicationManagement.ApplicationSettings.MaxDisplayedLogEntries;
            // Create the MessageLogEntriesViewClose collection
            MessageLogEntriesViewClose = new SmartObservableCollection<IMessageLogEntryDisplay>(false);
            // setup the message log view filter
            _filteredMessageLogEntries = CollectionViewSource.GetDefaultView(MessageLogEntries) as ListCollectionView;
            // GetDefaultView can return a view that is not a ListCollectionView, in which case the
            // cast gives null; every later Refresh call checks for that.
            if (_filteredMessageLogEntries != null)
            {
                // From now on the view asks FilterMessageLogEntries about each entry whenever it
                // is refreshed, so every filter property setter refreshes it.
                _filteredMessageLogEntries.Filter = FilterMessageLogEntries;
            }
            // Initialize config element viewmodel
            Title = ResMessageLog.MessageLogViewTitle;
            // Name and HelpTopicId come from the base tool view model; the help topic is the fixed
            // string in _helpTopic.
            Name = "MessageLog";
            HelpTopicId = _helpTopic;

            // fill message log trace mask options list
            _messageLogTraceMaskOptions = new System.Collections.ObjectModel.ObservableCollection<FlagsEnumValueOption>();
            // One option per TraceMasks value, in enum order, skipping None and All, which are not
            // single categories to switch on or off.
            foreach (TraceMasks value in Enum.GetValues(typeof(TraceMasks)))
            {
                // Skipped values never appear among the options, so the trace mask filter built
                // from them can hold only the remaining bits.
                if (value == TraceMasks.None || value == TraceMasks.All)
                {
                    continue;
                }

                // An option starts checked when every bit of its value is set in
                // MessageLogTraceMask. For example, with a setting of 5, options with values 1 and
                // 4 are checked and one with value 2 is not. The CalritoOpcUaClient option is
                // checked whatever the setting holds.
                FlagsEnumValueOption item = new FlagsEnumValueOption
                                                {
                                                    DisplayName = value.ToString(),
                                                    Value = (int)value,
                                                    IsChecked = (ApplicationManagement.ApplicationSettings.MessageLogTraceMask &
                                                                 value) == value ||
                                                                value == TraceMasks.CalritoOpcUaClient
                                                };
                // The options are added before the handler is attached, so setting IsChecked in
                // the initializer does not rebuild TraceMasksFilter.
                _messageLogTraceMaskOptions.Add(item);

                // Any later change of IsChecked rebuilds TraceMasksFilter from all options and
                // marks the view model as changed.
                item.PropertyChanged += messageLogTraceMaskOption_PropertyChanged;
            }

            // Runs after the collections, the filter and the options exist, so it can use them.
            Initialize();
            
            // The start-up message is logged only when an application object exists; it then goes
            // through the same trace path as other messages.
            if (ApplicationManagement.Application != null)
            {
                ApplicationManagement.Log(
                    TraceMasks.ConfigFileLoad,
                    null,
                    "The application configuration was loaded.",
                    null);
            }

            // The timer's Elapsed event runs on a thread pool thread every 500 ms; with AutoReset
            // true it keeps firing until stopped, so entries reach the display in batches at most
            // half a second old.
            logUpdateTimer = new System.Timers.Timer(500);
            // The lambda only forwards to displayLogs, which moves the real work onto the UI
            // dispatcher.
            logUpdateTimer.Elapsed += (sender, e) => displayLogs(sender, e);
            logUpdateTimer.AutoReset = true;
            logUpdateTimer.Start();
        }

        /// <summary>
        /// Only MaxDisplayedLogEntries is handled; other setting changes, including
        /// MessageLogTraceMask, are read where they are used rather than copied here.
        /// </summary>
        private void ApplicationSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MaxDisplayedLogEntries")
            {
                // Both limits are updated together, so the queue never keeps more entries than the
                // displayed collection is allowed to show.
                MessageLogEntries.MaxEntries = ApplicationManagement.ApplicationSettings.MaxDisplayedLogEntries;
                MessageLogEntriesMaxSize = ApplicationManagement.ApplicationSettings.MaxDisplayedLogEntries;
            }            
        }

        /// <summary>
        /// Called on a timer thread; the body is queued to the WPF dispatcher because the
        /// observable collections are bound to the view and must change on the UI thread.
        /// </summary>
        private void displayLogs(object sender, ElapsedEventArgs e)
        {       
            // When there is no current WPF application, for example during shutdown, the tick does
            // nothing and entries stay queued.
            if (Application.Current != null)
            {
                // BeginInvoke returns at once, so a slow UI never blocks the timer thread.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => {
                    // While the view is closed, entries go to MessageLogEntriesViewClose; the
                    // IsCloseMessageLogView setter moves them into MessageLogEntries when the view
                    // opens again.
                    if (this.IsCloseMessageLogView)
                    {
                        lock (logLockGuard)
                        {
                            // The lock keeps Application_TraceEvent from enqueuing while the queue
                            // is handed over and replaced by the result of AddAtBegining.
                            this.MessageLogEntriesQueue = MessageLogEntriesViewClose.AddAtBegining(this.MessageLogEntriesQueue.AsEnumerable()) as Queue<IMessageLogEntryDisplay>;
                        }
                    }
                    else
                    {
                        lock (logLockGuard)
                        {
                            // Same hand-over for the open view, this time into the collection the
                            // filtered view is built on.
                            this.MessageLogEntriesQueue = MessageLogEntries.AddAtBegining(this.MessageLogEntriesQueue.AsEnumerable()) as Queue<IMessageLogEntryDisplay>;
                            // Raised on every tick because the displayed entry count may have
                            // changed, which decides whether Delete is enabled.
                            DeleteCommand.RaiseCanExecuteChanged();
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Gets or sets the project structure.
        /// </summary>
        /// <value>The project structure.</value>
        public ProjectStructure ProjectStructure
        {
            get
            {
                return this._projectStructure;
            }
            set
            {
                this._projectStructure = value;
                // Raised on every assignment, even when the value is unchanged.
                OnPropertyChanged("ProjectStructure");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is close message log view.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is close message log view; otherwise, <c>false</c>.
        /// </value>
        public bool IsCloseMessageLogView
        {
            get
            {
                return this._isCloseMessageLogView;
            }
            set
            {
                // Only a real change does any work, so setting the same value twice neither moves
                // entries nor raises a notification.
                if (this._isCloseMessageLogView != value)
                {
                    this._isCloseMessageLogView = value;
                    // Runs only when the view opens again; closing just sets the flag, which
                    // redirects the timer's output.
                    if (!this._isCloseMessageLogView)
                    {
                        // When nothing arrived while the view was closed, the displayed entries
                        // are left as they are.
                        if (MessageLogEntriesViewClose.Count > 0)
                        {
                            // The displayed entries are replaced, not merged:
                            // MessageLogEntriesViewClose receives the queued entries while closed,
                            // and its contents become the new display.
                            MessageLogEntries.Clear();
                            foreach (IMessageLogEntryDisplay item in MessageLogEntriesViewClose)
                            {
                                MessageLogEntries.Add(item);
                            }
                            // Emptied so the next close starts with an empty collection.
                            MessageLogEntriesViewClose.Clear();
                        }
                    }
                    OnPropertyChanged("IsCloseMessageLogView");
                }
            }
        }



        /// <summary>
        /// Holds message log entries displayed in the message log view.
        /// </summary>
        public SmartObservableCollection<IMessageLogEntryDisplay> MessageLogEntries
        {
            // Bound to the view through _filteredMessageLogEntries, so the view shows only the
            // entries that pass FilterMessageLogEntries.
            get;
            set;
        }

        /// <summary>
        /// log entries helper queue.
        /// </summary>
        private Queue<IMessageLogEntryDisplay> MessageLogEntriesQueue
        {
            // Only touched under logLockGuard, because the trace handler and the dispatcher both
            // use it.
            get;
            set;
        }
        
        /// <summary>
        /// Holds message log entries displayed in the message log view when it is closed.
        /// </summary>
        public SmartObservableCollection<IMessageLogEntryDisplay> MessageLogEntriesViewClose
        {
            // Filled by displayLogs only while IsCloseMessageLogView is true.
            get;
            set;
        }

        /// <summary>
        /// Holds selected message log entry displayed in the message log view.
        /// </summary>
        public IMessageLogEntryDisplay SelectedMessageLogEntryDisplay
        {
            get
            {
                return _selectedmessageLogEntryDisplay;
            }
            set
            {
                // Changing the selection marks the new entry as selected and publishes its message
                // text to ProjectStructure; clearing it publishes an empty string.
                if (_selectedmessageLogEntryDisplay != value)
                {
                    _selectedmessageLogEntryDisplay = value;
                    if (_selectedmessageLogEntryDisplay != null)
                    {
                        // CanExecuteCopyCommand counts entries by this flag, so setting it here is
                        // what enables the Copy command.
                        _selectedmessageLogEntryDisplay.IsSelected = true;
                        this.ProjectStructure.SelectedItemActiveWindow = _selectedmessageLogEntryDisplay.MessageText;
                    }
                    else
                    {
                        this.ProjectStructure.SelectedItemActiveWindow = String.Empty;
                    }
                    OnPropertyChanged("SelectedMessageLogEntryDisplay");
                    // The selection decides whether Copy is enabled, so its state is re-evaluated
                    // after every change.
                    CopyCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public System.ComponentModel.ListSortDirection LastSortDirection
        {
            get
            {
                return _lastSortDirection;
            }
            set
            {
                _lastSortDirection = value;
                OnPropertyChanged("LastSortDirection");
            }
        }

        /// <summary>
        /// Each filter flag setter refreshes the view whether the flag was turned on or off, and
        /// re-evaluates RemoveFilters and Delete, whose enabled state depends on the flags.
        /// </summary>
        public Boolean DateTimeOfEntryFiltered
        {
            get
            {
                return _dateTimeOfEntryFiltered;
            }
            set
            {
                if (_dateTimeOfEntryFiltered != value)
                {
                    _dateTimeOfEntryFiltered = value;
                    OnPropertyChanged("DateTimeOfEntryFiltered");
                    if (_filteredMessageLogEntries != null)
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                    RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The value setters refresh the view only while their filter is on, since the value has no
        /// effect otherwise.
        /// </summary>
        public DateTime TimeOfEntryLowerRangeLimit
        {
            get
            {
                return _timeOfEntryLowerRangeLimit;
            }
            set
            {
                if (_timeOfEntryLowerRangeLimit != value)
                {
                    _timeOfEntryLowerRangeLimit = value;
                    OnPropertyChanged("TimeOfEntryLowerRangeLimit");
                    if (DateTimeOfEntryFiltered && (_filteredMessageLogEntries != null))
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                }
            }
        }

        public DateTime TimeOfEntryUpperRangeLimit
        {
            get
            {
                return _timeOfEntryUpperRangeLimit;
            }
            set
            {
                if (_timeOfEntryUpperRangeLimit != value)
                {
                    _timeOfEntryUpperRangeLimit = value;
                    OnPropertyChanged("TimeOfEntryUpperRangeLimit");
                    if (DateTimeOfEntryFiltered && (_filteredMessageLogEntries != null))
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                }
            }
        }

        public Boolean DateOfEntryFiltered
        {
            get
            {
                return _dateOfEntryFiltered;
            }
            set
            {
                if (_dateOfEntryFiltered != value)
                {
                    _dateOfEntryFiltered = value;
                    OnPropertyChanged("DateOfEntryFiltered");
                    if (_filteredMessageLogEntries != null)
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                    RaiseCanExecuteChanged();
                }
            }
        }

        public DateTime DateOfEntryLowerRangeLimit
        {
            get
            {
                return _dateOfEntryLowerRangeLimit;
            }
            set
            {
                if (_dateOfEntryLowerRangeLimit != value)
                {
                    _dateOfEntryLowerRangeLimit = value;
                    OnPropertyChanged("DateOfEntryLowerRangeLimit");
                    // The date limits also supply the day part of the time filter's bounds, so a
                    // change refreshes the view when either the date filter or the time filter is
                    // on.
                    if ((DateOfEntryFiltered || DateTimeOfEntryFiltered) && (_filteredMessageLogEntries != null))
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                }
            }
        }

        public DateTime DateOfEntryUpperRangeLimit
        {
            get
            {
                return _dateOfEntryUpperRangeLimit;
            }
            set
            {
                if (_dateOfEntryUpperRangeLimit != value)
                {
                    _dateOfEntryUpperRangeLimit = value;
                    OnPropertyChanged("DateOfEntryUpperRangeLimit");
                    if ((DateOfEntryFiltered || DateTimeOfEntryFiltered) && (_filteredMessageLogEntries != null))
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                }
            }
        }

        public Boolean TraceMasksFiltered
        {
            get
            {
                return _traceMasksFiltered;
            }
            set
            {
                if (_traceMasksFiltered != value)
                {
                    _traceMasksFiltered = value;
                    OnPropertyChanged("TraceMasksFiltered");
                    if (_filteredMessageLogEntries != null)
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                    RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Usually set by messageLogTraceMaskOption_PropertyChanged rather than directly by the
        /// view.
        /// </summary>
        public TraceMasks TraceMasksFilter
        {
            get
            {
                return _traceMasksFilter;
            }
            set
            {
                if (_traceMasksFilter != value)
                {
                    _traceMasksFilter = value;
                    OnPropertyChanged("TraceMasksFilter");
                    if (TraceMasksFiltered && (_filteredMessageLogEntries != null))
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                }
            }
        }

        public Boolean MessageTextFiltered
        {
            get
            {
                return _messageTextFiltered;
            }
            set
            {
                if (_messageTextFiltered != value)
                {
                    _messageTextFiltered = value;
                    OnPropertyChanged("MessageTextFiltered");
                    if (_filteredMessageLogEntries != null)
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                    RaiseCanExecuteChanged();
                }
            }
        }

        public String MessageTextFilter
        {
            get
            {
                return _messageTextFilter;
            }
            set
            {
                if (_messageTextFilter != value)
                {
                    _messageTextFilter = value;
                    OnPropertyChanged("MessageTextFilter");
                    if (MessageTextFiltered && (_filteredMessageLogEntries != null))
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                }
            }
        }

        public Boolean ThreadIdFiltered
        {
            get
            {
                return _threadIdFiltered;
            }
            set
            {
                if (_threadIdFiltered != value)
                {
                    _threadIdFiltered = value;
                    OnPropertyChanged("ThreadIdFiltered");
                    if (_filteredMessageLogEntries != null)
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                    RaiseCanExecuteChanged();
                }
            }
        }

        public String ThreadIdFilter
        {
            get
            {
                return _threadIdFilter;
            }
            set
            {
                if (_threadIdFilter != value)
                {
                    _threadIdFilter = value;
                    OnPropertyChanged("ThreadIdFilter");
                    if (ThreadIdFiltered && (_filteredMessageLogEntries != null))
                    {
                        _filteredMessageLogEntries.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Holds message log trace mask options.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<FlagsEnumValueOption> MessageLogTraceMaskOptions
        {
            get
            {
                return this._messageLogTraceMaskOptions;
            }
        }

        // provide list of TraceMasks
        public List<TraceMasks> TraceMasksList
        {
            // Built once on first read and cached; unlike MessageLogTraceMaskOptions it contains
            // every TraceMasks value, None and All included.
            get
            {
                if (_traceMasksList == null)
                {
                    _traceMasksList = new List<TraceMasks>(Enum.GetValues(typeof(TraceMasks)).Cast<TraceMasks>());
                }
                return _traceMasksList;
            }
        }

        /// <summary>
        /// Upper bound on the pending queue, enforced in Application_TraceEvent; set from
        /// MaxDisplayedLogEntries.
        /// </summary>
        public Int32 MessageLogEntriesMaxSize
        {
            get;
            set;
        }

        public DelegateCommand<object> RemoveFiltersCommand
        {
            get
            {
                if (_removeFiltersCommand == null)
                    _removeFiltersCommand = new DelegateCommand<object>(ExecuteRemoveFiltersCommand, CanExecuteRemoveFiltersCommand);
                return _removeFiltersCommand;
            }
        }

        /// <summary>
        /// Clears the date, date-time, message text and thread id filters; TraceMasksFiltered and
        /// all the limit values stay as they are, so turning a filter back on restores its previous
        /// limits.
        /// </summary>
        private void ExecuteRemoveFiltersCommand(object argument)
        {
            this.DateOfEntryFiltered = false;
            this.DateTimeOfEntryFiltered = false;
            this.MessageTextFiltered = false;
            this.ThreadIdFiltered = false;
        }

        /// <summary>
        /// Enabled while at least one of the four filters that ExecuteRemoveFiltersCommand clears
        /// is on; the trace mask filter alone does not enable it.
        /// </summary>
        public Boolean CanExecuteRemoveFiltersCommand(object parameter)
        {
            if (this.DateOfEntryFiltered || this.DateTimeOfEntryFiltered || this.MessageTextFiltered || this.ThreadIdFiltered)
            {
                return true;
            }
            return false;
        }

        public DelegateCommand<object> DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                    _deleteCommand = new DelegateCommand<object>(ExecuteDeleteCommand, CanExecuteDeleteCommand);
                return _deleteCommand;
            }
        }

        /// <summary>
        /// Clears only the displayed entries; anything still queued appears again on the next timer
        /// tick.
        /// </summary>
        private void ExecuteDeleteCommand(object argument)
        {
            MessageLogEntries.Clear();
        }

        /// <summary>
        /// Re-evaluated on every timer tick by displayLogs and after filter flag changes by
        /// RaiseCanExecuteChanged.
        /// </summary>
        public Boolean CanExecuteDeleteCommand(object parameter)
        {
            if (MessageLogEntries.Count > 0)
            {
                return true;
            }
            return false;
        }

        public DelegateCommand<object> CopyCommand
        {
            get
            {
                if (_copyCommand == null)
                {
                    _copyCommand = new DelegateCommand<object>(
                        ExecuteCopyCommand,
                        CanExecuteCopyCommand
                        );
                }
                return _copyCommand;
            }
        }

        /// <summary>
        /// Copies only SelectedMessageLogEntryDisplay, even though the command is enabled by the
        /// IsSelected flags of the filtered entries. The milliseconds are added separately, in three
        /// digits.
        /// </summary>
        private void ExecuteCopyCommand(object argument)
        {
            // The clipboard is cleared first so only this text format is left on it.
            Clipboard.Clear();
            Clipboard.SetData(DataFormats.Text,
                ((String.Format(@"{0:yyyy-MM-dd HH:mm:ss}.{1:000} [{2}], TraceMask:{3}, Message: {4}", SelectedMessageLogEntryDisplay.DateOfEntry, SelectedMessageLogEntryDisplay.DateOfEntry.Millisecond, SelectedMessageLogEntryDisplay.ThreadId, SelectedMessageLogEntryDisplay.TraceMasks, SelectedMessageLogEntryDisplay.MessageText))));
        }

        /// <summary>
        /// Walks the filtered view, so entries hidden by the current filters do not count even when
        /// they are selected.
        /// </summary>
        public Boolean CanExecuteCopyCommand(object parameter)
        {
            if (GetSelectedMessageLogEntries().Count > 0)
            {
                return true;
            }
            return false;
        }

        //---------------------------------------------------------------------
        // Private Methods
        //---------------------------------------------------------------------
        private void messageLogTraceMaskOption_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any IsChecked change recomputes the whole mask from all options rather than adding
            // or removing one bit. For example, checked options with values 1 and 4 give a mask of
            // 5.
            if (e.PropertyName == "IsChecked")
            {
                // Update TraceMasksFilter property
                UInt32 traceMask = 0;
                foreach (var item in _messageLogTraceMaskOptions)
                {
                    if (item.IsChecked)
                    {
                        traceMask |= (UInt32)item.Value;
                    }
                }
                // Refreshes the view only if trace mask filtering is on; see the TraceMasksFilter
                // setter.
                this.TraceMasksFilter = (TraceMasks)traceMask;
                // HasChanges is raised by name here after being set.
                this.HasChanges = true;
                OnPropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Called for each trace event from the OPC UA stack's tracing singleton, on the thread
        /// that raised it, so it only queues the entry and leaves UI work to displayLogs.
        /// </summary>
        private void Application_TraceEvent(object sender, global::Opc.Ua.TraceEventArgs e)
        {
            // With no arguments the format string is used as it stands, so a message that contains
            // literal braces is not passed to String.Format.
            Func<String, object[], String> FormatCheckNull = (f, a) => (a == null || a.Length == 0) ? f : String.Format(f, a);
            // The catch below swallows every exception, so a bad format or argument drops that one
            // entry and never throws back into the code that traced.
            try
            {
                if (e != null)
                {
                    // Entries whose trace mask has the CalritoOpcUaClient bit set are always kept,
                    // whatever MessageLogTraceMask holds; every other entry needs at least one bit
                    // in common with that setting. This matches the options list, where the
                    // CalritoOpcUaClient option starts checked.
                    if (((e.TraceMask & (int)TraceMasks.CalritoOpcUaClient) == 0) &&
                        ((e.TraceMask & (Int32)(ApplicationManagement.ApplicationSettings.MessageLogTraceMask)) == 0))
                    {
                        // no filter for trace messages
                        return;
                    }

                    // Joins the messages of the exception and all its inner exceptions, outermost
                    // first; an outer "A" with inner "B" gives "A - B". Stays null when the event
                    // carries no exception.
                    string exception = null;

                    for (Exception tx = e.Exception; tx != null; tx = tx.InnerException)
                    {
                        if (exception == null)
                            exception = tx.Message;
                        else
                            exception = String.Format("{0} - {1}", exception, tx.Message);
                    }

                    // The exception text is put in front only when the message does not already
                    // contain it, so the same text is not shown twice.
                    string messageText = FormatCheckNull(e.Format, e.Arguments);
                    if (exception != null && !messageText.Contains(exception))
                        messageText = ("Exception " + exception + ": " + messageText).Trim();

                    // The time and thread id are those of the handler call, which runs on the
                    // tracing thread, rather than values carried by the event.
                    MessageLogEntryDisplay log = new MessageLogEntryDisplay
                    {
                        DateOfEntry = DateTime.Now,
                        TraceMasks = (TraceMasks)e.TraceMask,
                        TraceMaskDisplayName = ((TraceMasks)e.TraceMask).ToString(),
                        MessageText = messageText,
                        ThreadId = Thread.CurrentThread.ManagedThreadId
                    };

                    // Drops the oldest pending entries until there is room for one more. For
                    // example, with a maximum of 1000 and 1000 queued, one is dequeued before the
                    // new entry goes in.
                    lock (logLockGuard)
                    {
                        while (MessageLogEntriesQueue.Count >= MessageLogEntriesMaxSize)
                        {
                            MessageLogEntriesQueue.Dequeue();
                        }
                        MessageLogEntriesQueue.Enqueue(log);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // returns the selected log entries
        private List<IMessageLogEntryDisplay> GetSelectedMessageLogEntries()
        {
            // Returns the entries of the filtered view whose IsSelected is true, in the view's
            // current order.
            List<IMessageLogEntryDisplay> selectedMessageLogEntries = new List<IMessageLogEntryDisplay>();
            foreach (IMessageLogEntryDisplay filteredMessageLogEntry in _filteredMessageLogEntries)
            {
                if (filteredMessageLogEntry.IsSelected)
                {
                    selectedMessageLogEntries.Add(filteredMessageLogEntry);
                }
            }
            return selectedMessageLogEntries;
        }

        //
        // message log view filter
        //
        public bool FilterMessageLogEntries(Object item)
        {
            // The view calls this for each entry on every Refresh; it returns false at the first
            // rule the entry fails, and true only when every enabled rule passes.
            try
            {
                // Anything that is not a log entry is hidden.
                IMessageLogEntryDisplay entry = item as IMessageLogEntryDisplay;
                if (entry == null)
                {
                    return false;
                }

                // check for date filtering
                if (this.DateOfEntryFiltered)
                {
                    // Only the date part of the entry time is compared, and both limits are
                    // inclusive: with both limits on the same day, every entry from that day
                    // passes.
                    if ((entry.DateOfEntry.Date < this.DateOfEntryLowerRangeLimit) ||
                        (entry.DateOfEntry.Date > this.DateOfEntryUpperRangeLimit))
                    {
                        return false;
                    }
                }

                // check for time filtering
                if (this.DateTimeOfEntryFiltered)
                {
                    // Each bound takes its day from a date limit and its time of day from a time
                    // limit, cut to whole seconds. For example, a lower date of day D with a lower
                    // time of 08:30 and an upper date of day D with an upper time of 17:00 give a
                    // window from 08:30:00 to 17:00:00 on day D.
                    DateTime timeOfEntryLowerRange = new DateTime(this.DateOfEntryLowerRangeLimit.Year,
                        this.DateOfEntryLowerRangeLimit.Month, this.DateOfEntryLowerRangeLimit.Day,
                        this.TimeOfEntryLowerRangeLimit.Hour, this.TimeOfEntryLowerRangeLimit.Minute,
                        this.TimeOfEntryLowerRangeLimit.Second);
                    DateTime timeOfEntryUpperRange = new DateTime(this.DateOfEntryUpperRangeLimit.Year,
                        this.DateOfEntryUpperRangeLimit.Month, this.DateOfEntryUpperRangeLimit.Day,
                        this.TimeOfEntryUpperRangeLimit.Hour, this.TimeOfEntryUpperRangeLimit.Minute,
                        this.TimeOfEntryUpperRangeLimit.Second);
                    // do not filter on time alone
                    if (!timeOfEntryLowerRange.TimeOfDay.Equals(ZeroTime.TimeOfDay))
                    {
                        // When either bound falls exactly on midnight the time check is skipped
                        // entirely, so a time of 00:00:00 works as "no time limit".
                        if (!timeOfEntryUpperRange.TimeOfDay.Equals(ZeroTime.TimeOfDay))
                        {
                            // The entry time is cut down to whole seconds to match the bounds; an
                            // entry at 17:00:00.750 becomes 17:00:00 and still passes an upper
                            // bound of 17:00:00.
                            DateTime checkedTime = new DateTime(entry.DateOfEntry.Ticks - (entry.DateOfEntry.Ticks % TimeSpan.TicksPerSecond), entry.DateOfEntry.Kind);
                            if ((checkedTime < timeOfEntryLowerRange) || (checkedTime > timeOfEntryUpperRange))
                            {
                                return false;
                            }
                        }
                    }
                }

                // check for tracemask filtering
                if (this.TraceMasksFiltered && ((entry.TraceMasks & this.TraceMasksFilter) == 0))
                {
                    return false;
                }

                // check for message text fitering
                if (this.MessageTextFiltered && !entry.MessageText.ToLower().Contains(this.MessageTextFilter.ToLower()))
                {
                    return false;
                }

                // check for thread id filtering
                if (this.ThreadIdFiltered)
                {
                    // The entry is hidden only when the filter text is set and differs from the
                    // thread id; a null or empty filter lets every entry through. The compare is
                    // exact, so " 12" does not match thread 12.
                    if ((entry.ThreadId.ToString() != this.ThreadIdFilter) &&
                        (this.ThreadIdFilter != null) &&
                        (this.ThreadIdFilter != ""))
                    {
                        return false;
                    }
                }
            }
            catch
            {
                // Any failure while testing an entry, such as a null message text, hides that
                // entry rather than breaking the view refresh.
                return false;
            }
            return true;
        }
        
        // private methods
        private void RaiseCanExecuteChanged() {

            // Reading the command properties creates the commands if they do not exist yet.
            DelegateCommand<object> removeFiltersCommand = this.RemoveFiltersCommand;
            if (removeFiltersCommand != null) removeFiltersCommand.RaiseCanExecuteChanged();
            DelegateCommand<object> deleteCommand = this.DeleteCommand;
            if (deleteCommand != null) deleteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Removes the settings and option handlers that the constructor attached.
        /// </summary>
        internal void DetachEvents()
        {
            ApplicationManagement.ApplicationSettings.PropertyChanged -= ApplicationSettings_PropertyChanged;
            foreach (var item in _messageLogTraceMaskOptions)
            {
                item.PropertyChanged -= messageLogTraceMaskOption_PropertyChanged;
            }
        }

        //---------------------------------------------------------------------
        //! \brief Called when the view is closed.
        //!
        //! \return Nothing.
        //---------------------------------------------------------------------
        protected override void OnViewClosed()
        {
            base.OnViewClosed();

            // From now on the timer routes new entries into MessageLogEntriesViewClose until the
            // view is shown again.
            IsCloseMessageLogView = true;
        }

        protected override void OnWindowActivated()
        {
            base.OnWindowActivated();

            // Publishes the same title and selected text that the SelectedMessageLogEntryDisplay
            // setter writes, so ProjectStructure matches this window whenever it becomes active.
            this.ProjectStructure.ActiveWindowTitle = Title;
            if (SelectedMessageLogEntryDisplay != null)
            {
                this.ProjectStructure.SelectedItemActiveWindow = SelectedMessageLogEntryDisplay.MessageText;
            }
            else
            {
                this.ProjectStructure.SelectedItemActiveWindow = String.Empty;
            }
        }
    }
}
