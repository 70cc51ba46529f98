/*
 * Backs the monitored-items document by exposing the project's monitored items through a filtered
 * collection view. It keeps a selection list in step with the shared ProjectStructure and offers
 * commands to add, delete, read, start or stop value logging, and show a value. Initialize must
 * run after ProjectStructure is set, because it subscribes to ProjectStructure's selection changes
 * and builds the filtered view from its collection. Dropped nodes go through CreateMonitorItem and
 * then AddCommand. Deletion and event-notifier lookups run on BackgroundWorker threads and finish
 * in their completion handlers. DisableSelectionChangedEvents is set while the selection is
 * rebuilt in code, so the list control ignores the changes that result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Microsoft.Practices.Prism.Commands;
using Opc.Ua;
using Calrito.Opc.Client.DataAccessDocument.Resources;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Interfaces;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.AdvancedCollections;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Client.Nodes;

namespace Calrito.Opc.Client.DataAccessDocument
{
    public class DataAccessDocumentViewModel : BaseViewModel, IDataAccessDocumentViewModel
    {
        #region Fields

        private ProjectStructure _projectStructure;
        private IPropertiesViewModel _propertiesViewModel;
        private DelegateCommand<object> _deleteCommand;
        private DelegateCommand<object> _addCommand;
        private DelegateCommand<object> _readCommand;
        private DelegateCommand<object> _stopLogValuesCommand;
        private DelegateCommand<object> _startLogValuesCommand;
        private DelegateCommand<object> _displayAllValue;
        private List<MonitoredItemDisplayItem> _selectedMonitoredItems;
        private MonitoredItemDisplayItem _selectedMonitoredItem;
        private bool _sessionFiltered;
        /// <summary>
        /// An empty filter string matches every name, because Contains with an empty string is
        /// true.
        /// </summary>
        private string _sessionFilter = string.Empty;
        /// <summary>
        /// Default collection view of MonitoredItems with FilterMonitoredItems attached. It stays
        /// null until Initialize runs, or if that view is not a ListCollectionView.
        /// </summary>
        private ListCollectionView _filteredMonitoredItems;

        private bool _subscriptionFiltered;
        private string _subscriptionFilter = string.Empty;
        private const string _helpTopic = @"Data Change Monitored Items";
        private IShellViewModel _shellViewModel;

        #endregion Fields

        #region Constructors

        public DataAccessDocumentViewModel()
        {
            Title = ResDataAccessDocument.DataAccessDocumentTitle;
            Name = "DataAccessDocument";
            HelpTopicId = _helpTopic;
        }

        #endregion Constructors

        #region Overrides

        public override void Initialize()
        {
            // ProjectStructure must already be assigned here; a null value throws.
            ProjectStructure.SelectionChanged += new EventHandler<EventArgs>(_projectStructure_SelectionChanged);
            _selectedMonitoredItems = new List<MonitoredItemDisplayItem>();
            // The default view is the one that bindings to the collection use unless they are
            // given another, so the filter set here controls what the list shows.
            _filteredMonitoredItems = CollectionViewSource.GetDefaultView(MonitoredItems) as ListCollectionView;
            if (_filteredMonitoredItems != null)
            {
                _filteredMonitoredItems.Filter = FilterMonitoredItems;
            }
        }

        #endregion Overrides

        #region Commands

        public DelegateCommand<object> DeleteCommand
        {
            get
            {
                if(this._deleteCommand == null)
                {
                    this._deleteCommand = new DelegateCommand<object>(this.ExecuteDeleteCommand, this.CanExecuteDeleteCommand);
                }
                return this._deleteCommand;
            }
        }

        private void ExecuteDeleteCommand(object argument)
        {
            // The loop walks backwards, so selectedIndex ends up as the lowest selected index. It
            // decides which item gets selected after deletion.
            int selectedIndex = 0;
            IList<MonitoredItemDisplayItem> itemsToDelete = new List<MonitoredItemDisplayItem>();

            for (int i = this.MonitoredItems.Count - 1; i >= 0; i--)
            {
                // Items already IsBusy are being deleted by an earlier run and are skipped, so
                // pressing Delete twice does not queue them again.
                if (this.MonitoredItems[i].IsSelected && !this.MonitoredItems[i].IsBusy)
                {
                    this.MonitoredItems[i].IsBusy = true;
                    selectedIndex = i;

                    // Value logging is switched off as part of marking the item for deletion.
                    this.MonitoredItems[i].IsCollectingValues = false;
                    itemsToDelete.Add(MonitoredItems[i]);
                }
            }

            if (itemsToDelete.Count > 0)
            {
                // The selection list is cleared and selection events are suppressed, so the list
                // control does not re-sync the items being removed while deletion runs.
                SelectedMonitoredItems.Clear();
                this.DisableSelectionChangedEvents = true;

                System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker();
                backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler((object sender, DoWorkEventArgs e) =>
                    {
                        // This runs off the UI thread. An exception thrown here reaches the
                        // completion handler as e.Error.
                        this.ProjectStructure.DeleteMonitoredItems(itemsToDelete);
                        e.Result = itemsToDelete;
                    });

                backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler((object sender, RunWorkerCompletedEventArgs e) =>
                {
                    // If DoWork threw, e.Result is not read, since reading it would rethrow that
                    // error; the logging branch below handles it.
                    IList<MonitoredItemDisplayItem> removedItems = e.Error == null ? e.Result as IList<MonitoredItemDisplayItem> : null;
                    if (removedItems != null)
                    {
                        // RunWorkerCompleted runs on the context that started the worker, so when
                        // the command was run from the UI thread, the display items are removed on
                        // the UI thread.
                        this.ProjectStructure.RemoveMonitoredItems(removedItems);
                    }

                    this.DisableSelectionChangedEvents = false;

                    // set the IsSelected to true for next index
                    if (this.MonitoredItems.Count > selectedIndex)
                    {
                        this.MonitoredItems[selectedIndex].IsSelected = true;
                    }
                    else if (this.MonitoredItems.Count > 0)
                    {
                        this.MonitoredItems[this.MonitoredItems.Count - 1].IsSelected = true;
                    }

                    // if no monitored item is left select the first session
                    if (this.MonitoredItems.Count == 0)
                    {
                        // With no items left, the first session is selected both through its own
                        // flag and in ProjectStructure's selection.
                        this.ProjectStructure.Sessions[0].IsSelected = true;
                        this.ProjectStructure.Select(this, this.ProjectStructure.Sessions[0]);
                    }

                    // On failure the busy flags are cleared so the items can be deleted again, and
                    // the error is rethrown after being logged.
                    if (e.Error != null)
                    {
                        ApplicationManagement.Log(TraceMasks.Error, "DataAccessDocument.DataAccessDocumentViewModel", e.Error.Message, e.Error);
                        foreach (MonitoredItemDisplayItem item in itemsToDelete)
                        {
                            item.IsBusy = false;
                        }
                        throw e.Error;
                    }

                    // A delete can empty the list, which disables DisplayAllValue.
                    this.DisplayAllValue.RaiseCanExecuteChanged();
                });

                backgroundWorker.RunWorkerAsync();
            }
        }

        private bool CanExecuteDeleteCommand(object parameter)
        {
            // Only selected items that are visible through the filtered view are counted.
            if (GetSelectedDADocumentDisplayItems().Count > 0)
            {
                return true;
            }
            return false;
        }

        public DelegateCommand<object> ReadCommand
        {
            get
            {
                if (this._readCommand == null)
                {
                    this._readCommand = new DelegateCommand<object>(this.ExecuteReadCommand, this.CanExecuteReadCommand);
                }
                return this._readCommand;
            }
        }

        private void ExecuteReadCommand(object argument)
        {
            // Read is delegated entirely to the properties panel, including whether it is enabled.
            this.PropertiesViewModel.ReadCommand.Execute(argument);
        }

        private bool CanExecuteReadCommand(object parameter)
        {
            return this.PropertiesViewModel.ReadCommand.CanExecute(parameter);
        }

        internal DelegateCommand<object> AddCommand
        {
            get
            {
                if (this._addCommand == null)
                {
                    this._addCommand = new DelegateCommand<object>(this.ExecuteAddCommand, this.CanExecuteAddCommand);
                }
                return this._addCommand;
            }
        }

        private void ExecuteAddCommand(object argument)
        {
            try
            {
                ReferenceDescriptionDisplayItem referenceDescriptionDisplayItem = argument as ReferenceDescriptionDisplayItem;
                if (referenceDescriptionDisplayItem != null)
                {
                    // The new item goes into whatever subscription ProjectStructure reports as
                    // current, not one derived from the dropped node.
                    SubscriptionDisplayItem subscription = this.ProjectStructure.GetCurrentSubscription();

                    this.ProjectStructure.CreateProcessingMonitoredItem(subscription, referenceDescriptionDisplayItem, null);

                    this.DisplayAllValue.RaiseCanExecuteChanged();
                }

            }
            catch (System.Exception ex)
            {
                // Errors are logged and swallowed, so a failed add leaves the list unchanged and
                // never reaches the caller.
                ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel", "Unexpected error while creating monitored item: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Adding is always enabled; arguments that are not ReferenceDescriptionDisplayItem are
        /// ignored inside ExecuteAddCommand.
        /// </summary>
        private bool CanExecuteAddCommand(object argument)
        {
            return true;
        }

        #endregion Commands

        #region Properties

        public IShellViewModel ShellViewModel
        {
            get
            {
                return this._shellViewModel;
            }
            set
            {
                this._shellViewModel = value;
            }
        }
        public ProjectStructure ProjectStructure
        {
            get
            {
                return this._projectStructure;
            }
            set
            {
                this._projectStructure = value;
                OnPropertyChanged("ProjectStructure");
            }
        }

        public IPropertiesViewModel PropertiesViewModel
        {
            get
            {
                return this._propertiesViewModel;
            }
            set
            {
                this._propertiesViewModel = value;
            }
        }

        /// <summary>
        /// True while the selection is being rebuilt in code. ListViewVirtualized ignores its own
        /// selection changes while this is set.
        /// </summary>
        public bool DisableSelectionChangedEvents { get; private set; }

        public ReadOnlyObservableCollection<MonitoredItemDisplayItem> MonitoredItems
        {
            // This reads through ProjectStructure on every access, so it throws while
            // ProjectStructure is unassigned.
            get { return this.ProjectStructure.MonitoredItemDisplayItems; }
        }

        /// <summary>
        /// The setter re-checks whether start and stop logging are available. ListViewVirtualized
        /// assigns its own tracking list here, so the control and this view model share one list
        /// instance.
        /// </summary>
        public List<MonitoredItemDisplayItem> SelectedMonitoredItems
        {
            get { return this._selectedMonitoredItems; }
            set
            {
                this._selectedMonitoredItems = value;
                StartLogValuesCommand.RaiseCanExecuteChanged();
                StopLogValuesCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion Properties

        /// <summary>
        /// Decides whether a node becomes a monitored item. Null input and Method nodes are
        /// ignored, Object nodes are added only if they have no event notifier, and every other
        /// node class is added at once through AddCommand.
        /// </summary>
        public void CreateMonitorItem(ReferenceDescriptionDisplayItem itemToAdd)
        {
            if (itemToAdd == null) return;
            if (itemToAdd.NodeClass == NodeClass.Method) return;
            if (itemToAdd.NodeClass == NodeClass.Object)
            {
                // A null HasEventNotifier means the flag is not known yet. The node is read from
                // the selected session on a background thread, and the decision is made when that
                // read finishes.
                if (itemToAdd.HasEventNotifier == null)
                {
                    System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker();
                    backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler((object senderBack, DoWorkEventArgs eBack) =>
                        {
                            BaseNode node = this.ProjectStructure.SelectedSession.Session.ReadNode(new NodeId(itemToAdd.ReferenceDescription.NodeId.Identifier, itemToAdd.ReferenceDescription.NodeId.NamespaceIndex));
                            // The result is written back onto the display item, so later drops of
                            // the same item take the synchronous branch.
                            itemToAdd.HasEventNotifier = ((node as ObjectNodeEx).HasEventNotifier);
                        });

                    backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler((object senderBack, RunWorkerCompletedEventArgs eBack) =>
                        {
                            // If the read fails, the item is not added and the error is only
                            // logged.
                            if (eBack.Error != null)
                            {
                                ApplicationManagement.Log(TraceMasks.Error, "DataAccessDocumentViewModel", eBack.Error.Message, eBack.Error);
                                return;
                            }

                            try
                            {
                                // HasEventNotifier now holds a value, and objects that do have an
                                // event notifier are not added.
                                if (!itemToAdd.HasEventNotifier.Value)
                                {
                                    this.AddCommand.Execute(itemToAdd);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                ApplicationManagement.Log(TraceMasks.Error, "DataAccessDocumentViewModel", "Unexpected error creating item: " + ex.Message, ex);
                            }
                        });

                    backgroundWorker.RunWorkerAsync();
                }
                else
                {
                    if (!itemToAdd.HasEventNotifier.Value)
                    {
                        this.AddCommand.Execute(itemToAdd);
                    }
                }
            }
            else
            {
                this.AddCommand.Execute(itemToAdd);
            }
        }

        /// <summary>
        /// Pushes the current selection list to ProjectStructure with this view model as sender.
        /// _projectStructure_SelectionChanged ignores that sender, so the round trip does not echo
        /// back.
        /// </summary>
        public void ChangeSelectionInProjectStructure()
        {
            List<BaseDisplayItem> newSelection = new List<BaseDisplayItem>();
            newSelection.AddRange(this._selectedMonitoredItems);
            this.ProjectStructure.Select(this, newSelection);
        }

        public MonitoredItemDisplayItem SelectedMonitoredItem
        {
            get
            {
                return this._selectedMonitoredItem;
            }
            set
            {
                if (this._selectedMonitoredItem != value)
                {
                    this._selectedMonitoredItem = value;
                    OnPropertyChanged("SelectedMonitoredItem");
                }
                // This is raised even when the value is unchanged, so Delete's enabled state is
                // re-checked on every assignment.
                this.DeleteCommand.RaiseCanExecuteChanged();
            }
        }

        #region Search

        /// <summary>
        /// Gets or sets the subscription filtered.
        /// </summary>
        /// <value>
        /// The subscription filtered.
        /// </value>
        public bool SubscriptionFiltered
        {
            get
            {
                return this._subscriptionFiltered;
            }

            set
            {
                // Switching the filter on or off refreshes the view and then clears IsSelected on
                // every item in ProjectStructure's full list, hidden items included.
                if (this._subscriptionFiltered != value)
                {
                    this._subscriptionFiltered = value;
                    OnPropertyChanged("SubscriptionFiltered");

                    if (this._filteredMonitoredItems != null)
                    {
                        this._filteredMonitoredItems.Refresh();
                    }

                    for (int i = this.ProjectStructure.MonitoredItemDisplayItems.Count - 1; i >= 0; i--)
                    {
                        if (this.ProjectStructure.MonitoredItemDisplayItems[i].IsSelected == true)
                        {
                            this.ProjectStructure.MonitoredItemDisplayItems[i].IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the subscription filter.
        /// </summary>
        /// <value>
        /// The subscription filter.
        /// </value>
        public string SubscriptionFilter
        {
            get
            {
                return this._subscriptionFilter;
            }

            set
            {
                if (this._subscriptionFilter != value)
                {
                    this._subscriptionFilter = value;
                    OnPropertyChanged("SubscriptionFilter");
                    // Changing the text refreshes the view only while the filter is switched on.
                    // Otherwise the new text takes effect once the filter is enabled.
                    if (this.SubscriptionFiltered && this._filteredMonitoredItems != null)
                    {
                        this._filteredMonitoredItems.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the session filtered.
        /// </summary>
        /// <value>
        /// The session filtered.
        /// </value>
        public bool SessionFiltered
        {
            get
            {
                return this._sessionFiltered;
            }

            set
            {
                // Works like SubscriptionFiltered: the view is refreshed, then IsSelected is
                // cleared on every item in the unfiltered list.
                if (this._sessionFiltered != value)
                {
                    this._sessionFiltered = value;
                    OnPropertyChanged("SessionFiltered");

                    if (this._filteredMonitoredItems != null)
                    {
                        this._filteredMonitoredItems.Refresh();
                    }

                    for (int i = this.ProjectStructure.MonitoredItemDisplayItems.Count - 1; i >= 0; i--)
                    {
                        if (this.ProjectStructure.MonitoredItemDisplayItems[i].IsSelected == true)
                        {
                            this.ProjectStructure.MonitoredItemDisplayItems[i].IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the session filter.
        /// </summary>
        /// <value>
        /// The session filter.
        /// </value>
        public string SessionFilter
        {
            get
            {
                return this._sessionFilter;
            }

            set
            {
                if (this._sessionFilter != value)
                {
                    this._sessionFilter = value;
                    OnPropertyChanged("SessionFilter");
                    if (this.SessionFiltered && this._filteredMonitoredItems != null)
                    {
                        this._filteredMonitoredItems.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Filters the monitored items.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// false - if the item should not be shown
        /// true - if the item should be shown
        /// </returns>
        private bool FilterMonitoredItems(object item)
        {
            // Anything that is not a MonitoredItemDisplayItem is hidden.
            MonitoredItemDisplayItem monitoredItemDisplayItem = item as MonitoredItemDisplayItem;
            if (monitoredItemDisplayItem == null)
            {
                return false;
            }

            // check if subscription name match the filter
            if (this.SubscriptionFiltered)
            {
                if (!monitoredItemDisplayItem.Subscription.Name.ToLower().Contains(this.SubscriptionFilter.ToLower()))
                {
                    return false;
                }
            }

            // check if session name match the filter
            if (this.SessionFiltered)
            {
                if (!monitoredItemDisplayItem.Subscription.Session.Name.ToLower().Contains(this.SessionFilter.ToLower()))
                {
                    return false;
                }
            }

            return true;
        }

        private SortableObservableCollection<MonitoredItemDisplayItem> GetSelectedDADocumentDisplayItems()
        {
            SortableObservableCollection<MonitoredItemDisplayItem> selectedMonitoredItems = new SortableObservableCollection<MonitoredItemDisplayItem>();

            // This iterates the filtered view, so items hidden by a filter are not counted even
            // when they are selected.
            foreach (MonitoredItemDisplayItem monitoredItem in this._filteredMonitoredItems)
            {
                if (monitoredItem.IsSelected == true)
                {

                    selectedMonitoredItems.Add(monitoredItem);
                }
            }

            return selectedMonitoredItems;
        }

        #endregion

        #region Eventhandlers

        private void _projectStructure_SelectionChanged(object sender, EventArgs e)
        {
            // Reacts only to selections made by the project tree or the shell, so changes this
            // view model raises itself are skipped.
            if (sender is IProjectViewModel || sender is IShellViewModel)
            {
                // Suppresses the list control's handler while SelectedMonitoredItems is rebuilt
                // from the project's selection, keeping only the monitored items.
                this.DisableSelectionChangedEvents = true;
                this.SelectedMonitoredItems.Clear();
                if (this.ProjectStructure.SelectedItems.Count > 0)
                {
                    foreach (BaseDisplayItem baseDisplayItem in this.ProjectStructure.SelectedItems)
                    {
                        if (baseDisplayItem is MonitoredItemDisplayItem)
                        {
                            this.SelectedMonitoredItems.Add(baseDisplayItem as MonitoredItemDisplayItem);
                        }
                    }
                }
                this.DisableSelectionChangedEvents = false;
            }
        }

        #endregion Eventhandlers

        #region ValueCommands

        public DelegateCommand<object> StopLogValuesCommand
        {
            get
            {
                if (this._stopLogValuesCommand == null)
                {
                    this._stopLogValuesCommand = new DelegateCommand<object>(this.ExecuteStopLogValuesCommand, this.CanExecuteStopLogValuesCommand);
                }
                return this._stopLogValuesCommand;
            }
        }

        /// <summary>
        /// Acts on every selected item in MonitoredItems, not on the SelectedMonitoredItems list
        /// that CanExecute checks.
        /// </summary>
        private void ExecuteStopLogValuesCommand(object argument)
        {
            foreach (MonitoredItemDisplayItem item in this.MonitoredItems)
            {
                if (item.IsSelected == true)
                {
                    item.IsCollectingValues = false;
                }
            }
            this.ProjectStructure.OnSelectionChanged(this);
        }

        private bool CanExecuteStopLogValuesCommand(object argument)
        {
            // Enabled when at least one item in SelectedMonitoredItems is collecting values; an
            // empty selection disables it.
            foreach (MonitoredItemDisplayItem item in this.SelectedMonitoredItems)
            {
                if (item.IsCollectingValues == true)
                {
                    return true;
                }
            }

            return false;
        }

        public DelegateCommand<object> StartLogValuesCommand
        {
            get
            {
                if (this._startLogValuesCommand == null)
                {
                    this._startLogValuesCommand = new DelegateCommand<object>(this.ExecuteStartLogValuesCommand, this.CanExecuteStartLogValuesCommand);
                }
                return this._startLogValuesCommand;
            }
        }

        private void ExecuteStartLogValuesCommand(object argument)
        {
            // The values log view is opened first if it is closed, before any item starts
            // collecting.
            if (!this.ShellViewModel.IsDataChangesViewOpen)
            {
                this.ShellViewModel.OpenValuesLogViewCommand.Execute(null);
            }

            foreach (MonitoredItemDisplayItem item in this.MonitoredItems)
            {
                if (item.IsSelected == true)
                {
                    item.IsCollectingValues = true;
                }
            }

            this.ProjectStructure.OnSelectionChanged(this);
        }

        private bool CanExecuteStartLogValuesCommand(object argument)
        {
            // Enabled when any selected item is not yet collecting, so Start and Stop can both be
            // enabled for a mixed selection.
            foreach (MonitoredItemDisplayItem item in this.SelectedMonitoredItems)
            {
                if (item.IsCollectingValues == false)
                {
                    return true;
                }
            }
            
            return false;
        }

        public DelegateCommand<object> DisplayAllValue
        {
            get
            {
                if (this._displayAllValue == null)
                {
                    this._displayAllValue = new DelegateCommand<object>(this.ExecuteDisplayAllValue, this.CanExecuteDisplayAllValue);
                }
                return this._displayAllValue;
            }
        }

        private void ExecuteDisplayAllValue(object argument)
        {
            MonitoredItemDisplayItem item;

            // Shows the selected item, or the first item when none is selected.
            // CanExecuteDisplayAllValue keeps the command disabled while MonitoredItems is empty.
            if (SelectedMonitoredItem != null)
            {
                item = SelectedMonitoredItem;
            }
            else
            {
                item = MonitoredItems[0];
            }

            ValueDisplayView view = new ValueDisplayView(item.Value);
            // ShowDialog blocks until the value window is closed.
            view.ShowDialog();
        }

        private bool CanExecuteDisplayAllValue(object parameter)
        {
            if (MonitoredItems.Count == 0)
            {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// On activation, the document publishes its title as ActiveWindowTitle and pushes its
        /// remembered selection to ProjectStructure, skipping an empty one. It then sets the
        /// properties panel mode from the selection size: one item shows MonitoredItem, several
        /// show Union, and none shows None.
        /// </summary>
        protected override void OnWindowActivated()
        {
            base.OnWindowActivated();

            ProjectStructure.ActiveWindowTitle = Title;

            List<BaseDisplayItem> newSelection = new List<BaseDisplayItem>();
            newSelection.AddRange(this._selectedMonitoredItems);
            if (newSelection.Count > 0)
            {
                this.ProjectStructure.Select(this, newSelection);
            }
            DisplayAllValue.RaiseCanExecuteChanged();
            if(SelectedMonitoredItems.Count == 1)
            {
                ShellViewModel.PropertiesViewModel.ShowPropertiesVisible = ShowProperties.MonitoredItem;
            }
            else if(SelectedMonitoredItems.Count > 1)
            {
                ShellViewModel.PropertiesViewModel.ShowPropertiesVisible = ShowProperties.Union;
            }
            else
            {
                ShellViewModel.PropertiesViewModel.ShowPropertiesVisible = ShowProperties.None;
            }
        }
    }
}
