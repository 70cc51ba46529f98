/*
 * Runs a WPF tool window for an OPC UA project tree. It keeps its own selection list in step with
 * a shared ProjectStructure and offers Prism DelegateCommands to add or delete sessions,
 * subscriptions, monitored, method and event items, and to start or stop value logging. Selection
 * flows both ways: the structure's SelectionChanged copies the structure's selection into
 * SelectedItems with the local handler detached, and local edits go back through
 * ProjectStructure.Select. Every selection change re-evaluates the commands' enabled state.
 * Connecting a session, reading a node and deleting items run on BackgroundWorkers whose
 * completion handlers update the selection.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using Microsoft.Practices.Prism.Commands;

using Opc.Ua;

using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.AdvancedCollections;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Client.Nodes;

#endregion  Using Directives


namespace Calrito.Opc.Client.Project
{
    public class ProjectViewModel : BaseToolViewModel, IViewModel, IProjectViewModel
    {
        /// <summary>
        /// The worker started by the last delete of monitored or method items;
        /// CanExecuteDeleteCommand disables Delete while it IsBusy. It stays null until the first
        /// such delete.
        /// </summary>
        private BackgroundWorker _deleteWorker;
        #region fields

        /// <summary>
        /// Shared project model; must be set before Initialize and before any command runs, since
        /// most members use it without a null check.
        /// </summary>
        private ProjectStructure _projectStructure;
        /// <summary>
        /// Used to open the properties, values log and events log views; set from outside and not
        /// null-checked before use.
        /// </summary>
        private IShellViewModel _shellViewModel;

        /// <summary>
        /// Set true in CreateSession before the new session is selected and cleared when its
        /// connect worker completes; while true, SelectionChangedAction leaves ActiveWindowTitle
        /// untouched.
        /// </summary>
        private bool _creatingASession;

        private DelegateCommand<object> _createSessionCommand;
        private DelegateCommand<object> _createSubscriptionCommand;
        private DelegateCommand<object> _createMonitoredItemCommand;
        private DelegateCommand<object> _addCommand;
        private DelegateCommand<object> _deleteCommand;
        private DelegateCommand<object> _showPropertiesCommand;
        private DelegateCommand<object> _startLogValuesCommand;
        private DelegateCommand<object> _stopLogValuesCommand;

        /// <summary>
        /// Serves as HelpTopicId and is also the name passed to OnPropertyChanged in SelectCreated,
        /// which therefore signals a change of the Sessions property.
        /// </summary>
        private const string _helpTopic = "Sessions";

        /// <summary>
        /// The order matters: most commands decide what they apply to from the item at index 0
        /// only.
        /// </summary>
        private readonly ObservableCollectionAdv<BaseDisplayItem> _selectedItems = new ObservableCollectionAdv<BaseDisplayItem>();

        #endregion //fields


        #region Construction

        /// <summary>
        /// Only sets titles and help; event handlers are attached later in Initialize.
        /// </summary>
        public ProjectViewModel(): base()
        {
            // set the title
            Title = "Project";
            Name = "Project";

            // set help topic
            HelpTopicId = _helpTopic;
        }

        #endregion Construction

        #region public methods

        #region IViewModel Members

        /// <summary>
        /// Must run after ProjectStructure is assigned, because it subscribes to that instance's
        /// event; each call attaches all three handlers again.
        /// </summary>
        public override void Initialize()
        {
            //register an event handler for selection changes
            ProjectStructure.SelectionChanged += _projectStructure_SelectionChanged;

            // Local edits to the selection are pushed back to the project structure through this
            // handler.
            SelectedItems.CollectionChanged +=
                SelectedItems_CollectionChanged;

            //Initialize Commands.EnabledChanged event.
            ProjectCommands.CommandsEnablingChanged += ProjectCommands_CommandsEnablingChanged;
        }

        #endregion //public methods

        #endregion //constructor

        #region private methods

        /// <summary>
        /// Copies the project structure's selection into SelectedItems, but only when the event
        /// comes from a data access document view model or the shell; any other sender is ignored.
        /// </summary>
        private void _projectStructure_SelectionChanged(object sender, EventArgs e)
        {
            if (sender is IDataAccessDocumentViewModel || sender is IShellViewModel)
            {
                // The local selection is replaced only when the structure's selection is empty or
                // starts with a ProjectItemDisplayItem; otherwise it stays as it is.
                if (_projectStructure.SelectedItems.Count == 0 || _projectStructure.SelectedItems[0] is ProjectItemDisplayItem)
                {
                    // Detached so the Clear and AddRange below do not run
                    // SelectedItems_CollectionChanged and send the same selection back to
                    // ProjectStructure.Select.
                    SelectedItems.CollectionChanged -=
                        SelectedItems_CollectionChanged;

                    // A lone selected session or subscription loses its IsSelected flag unless the
                    // new selection is exactly one session. For example, a local [subscription X]
                    // replaced by [monitored item M] clears X's flag, while [session S] replaced
                    // by [session T] leaves S flagged.
                    if (SelectedItems.Count == 1)
                    {
                        if (SelectedItems[0] is SubscriptionDisplayItem ||
                            SelectedItems[0] is SessionDisplayItem)
                        {
                            if (_projectStructure.SelectedItems.Count != 1 ||
                                !(_projectStructure.SelectedItems[0] is SessionDisplayItem))
                            {
                                SelectedItems[0].IsSelected = false;
                            }
                        }
                    }

                    // method and event items are deselected
                    if (SelectedItems.Count >= 1)
                    {
                        foreach (var selItem in SelectedItems.Where(t => t is MethodDisplayItem || t is EventItemDisplayItem))
                        {
                            selItem.IsSelected = false;
                        }
                    }

                    
                    // The list is replaced wholesale; flags of items not handled above are left as
                    // they were.
                    SelectedItems.Clear();
                    SelectedItems.AddRange(_projectStructure.SelectedItems);

                    // Reattached before SelectionChangedAction so later local edits are
                    // synchronised again.
                    SelectedItems.CollectionChanged +=
                        SelectedItems_CollectionChanged;

                    SelectionChangedAction();
                }
            }
        }

        #region Session

        /// <summary>
        /// Plain field-backed property; setting it raises no change notification.
        /// </summary>
        public IShellViewModel ShellViewModel
        {
            get { return _shellViewModel; }
            set
            {
                _shellViewModel = value;
            }
        }

        /// <summary>
        /// The setter raises a change notification but does not move event handlers: Initialize
        /// subscribed to whichever instance was current when it ran.
        /// </summary>
        public ProjectStructure ProjectStructure
        {
            get
            {
                return _projectStructure;
            }
            set
            {
                _projectStructure = value;
                OnPropertyChanged("ProjectStructure");
            }
        }

        /// <summary>
        /// Passes the structure's read-only session list through, so ProjectStructure must be set
        /// before this is read.
        /// </summary>
        public ReadOnlyObservableCollection<SessionDisplayItem> Sessions
        {
            get
            {
                return ProjectStructure.Sessions;
            }
        }

        /// <summary>
        /// Gets the CreateSessionCommand command.
        /// </summary>
        public DelegateCommand<object> CreateSessionCommand
        {
            get
            {
                // Created on first access and cached, so bindings and the RaiseCanExecuteChanged
                // calls in SelectionChangedAction always reach the same instance; every command
                // property below follows this pattern.
                if (_createSessionCommand == null)
                {
                    _createSessionCommand = new DelegateCommand<object>(
                        ExecuteCreateSessionCommand,
                        CanExecuteCreateSessionCommand);
                }
                return _createSessionCommand;
            }
        }

        /// <summary>
        /// Gets the CreateSubscriptionCommand command.
        /// </summary>
        public DelegateCommand<object> CreateSubscriptionCommand
        {
            get
            {
                if (_createSubscriptionCommand == null)
                {
                    _createSubscriptionCommand = new DelegateCommand<object>(
                        ExecuteCreateSubscriptionCommand,
                        CanExecuteCreateSubscriptionCommand);
                }
                return _createSubscriptionCommand;
            }
        }

        /// <summary>
        /// Gets the CreateMonitoredItemCommand command.
        /// </summary>
        public DelegateCommand<object> CreateMonitoredItemCommand
        {
            get
            {
                if (_createMonitoredItemCommand == null)
                {
                    _createMonitoredItemCommand = new DelegateCommand<object>(
                        ExecuteCreateMonitoredItemCommand,
                        CanExecuteCreateMonitoredItemCommand);
                }
                return _createMonitoredItemCommand;
            }
        }


        /// <summary>
        /// Gets the DeleteCommand command.
        /// </summary>
        public DelegateCommand<object> DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new DelegateCommand<object>(
                        ExecuteDeleteCommand,
                        CanExecuteDeleteCommand);
                }
                return _deleteCommand;
            }
        }

        /// <summary>
        /// Gets the Show Properties command.
        /// </summary>
        public DelegateCommand<object> ShowPropertiesCommand
        {
            get
            {
                if (_showPropertiesCommand == null)
                {
                    _showPropertiesCommand = new DelegateCommand<object>(
                        ExecuteShowPropertiesCommand,
                        CanExecuteShowPropertiesCommand);
                }
                return _showPropertiesCommand;
            }
        }

        /// <summary>
        /// Gets the Start Log Values command.
        /// </summary>
        public DelegateCommand<object> StartLogValuesCommand
        {
            get
            {
                if (_startLogValuesCommand == null)
                {
                    _startLogValuesCommand = new DelegateCommand<object>(
                        ExecuteStartLogValuesCommand,
                        CanExecuteStartLogValuesCommand);
                }
                return _startLogValuesCommand;
            }
        }

        /// <summary>
        /// Gets the Stop Log Values command.
        /// </summary>
        public DelegateCommand<object> StopLogValuesCommand
        {
            get
            {
                if (_stopLogValuesCommand == null)
                {
                    _stopLogValuesCommand = new DelegateCommand<object>(
                        ExecuteStopLogValuesCommand,
                        CanExecuteStopLogValuesCommand);
                }
                return _stopLogValuesCommand;
            }
        }

        /// <summary>
        /// using this event for updating the 'enabled' state for commands
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A snapshot list is sent rather than the live collection, with this view model as the
            // sender, and command states are then re-evaluated.
            var b = new List<BaseDisplayItem>();
            b.AddRange(SelectedItems);

            ProjectStructure.Select(this, b);
            SelectionChangedAction();
        }

        /// <summary>
        /// Runs after every selection change: it may reclaim the active window title and then
        /// re-evaluates the enabled state of all eight commands, creating any command not yet
        /// built.
        /// </summary>
        private void SelectionChangedAction()
        {
            // Taking the title back from "Configuration Browse" is skipped while a session is
            // being created, since that process changes the selection by code.
            if (!_creatingASession && ProjectStructure.ActiveWindowTitle == "Configuration Browse")
            {
                ProjectStructure.ActiveWindowTitle = Title;
            }

            AddCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            CreateSessionCommand.RaiseCanExecuteChanged();
            CreateSubscriptionCommand.RaiseCanExecuteChanged();
            CreateMonitoredItemCommand.RaiseCanExecuteChanged();
            ShowPropertiesCommand.RaiseCanExecuteChanged();
            StartLogValuesCommand.RaiseCanExecuteChanged();
            StopLogValuesCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Gets the selected items.
        /// </summary>
        public ObservableCollectionAdv<BaseDisplayItem> SelectedItems
        {
            get
            {
                return _selectedItems;
            }
        }

        #region private methods

        #region Create

        /// <summary>
        /// Does nothing when the connect dialog produced no Session. Otherwise it adds the session
        /// to the project, copies the identity settings onto the display item, makes it the only
        /// selection and connects on a worker thread.
        /// </summary>
        private void CreateSession(ISessionConnectViewModel sessionConnectViewModel)
        {
            if (sessionConnectViewModel.Session != null)
            {
                // Set before UnselectAll and Add, because both edits raise SelectionChangedAction,
                // which checks this flag.
                _creatingASession = true;
                var session = _projectStructure.CreateSession(sessionConnectViewModel.Session, true);
                
                // Clears every flag and the list first, so the new session ends up as the only
                // selected item.
                UnselectAll();
                session.SelectedUserIdentityType = sessionConnectViewModel.SelectedUserIdentityType;
                session.Password = sessionConnectViewModel.Password;
                session.Certificate = sessionConnectViewModel.Certificate;
                session.UserName = sessionConnectViewModel.UserName;

                session.IsSelected = true;
                SelectedItems.Add(session);

                // Connect runs off the UI thread; exceptions from it are caught and logged inside
                // DoWork, so they do not reach RunWorkerCompleted as e.Error.
                var worker = new BackgroundWorker();
                worker.DoWork
                    += (sender, e) =>
                    {
                        try
                        {
                            session.Connect(false, true);
                        }
                        catch (Exception ex)
                        {
                            ApplicationManagement.Log(
                                TraceMasks.Error,
                                "ProjectCommands.ExecuteCreateSessionCommand", ex.Message, ex);
                        }
                    };
                worker.RunWorkerCompleted
                    += (sender, e) =>
                    {
                        // Reset on completion whether or not the connect succeeded.
                        _creatingASession = false;
                        if (e.Error != null)
                        {
                            // Any error that did escape DoWork is rethrown on the thread that
                            // raises RunWorkerCompleted.
                            throw e.Error;
                        }
                    };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Shows the session connect window modally after BeginEdit on its view model; only a true
        /// ShowDialogResult creates the session, and false returns without changes.
        /// </summary>
        private void ExecuteCreateSessionCommand(object argument)
        {
            IView<ISessionConnectViewModel> view = new SessionConnect.SessionConnectView();
            var sessionWindow = view as Window;
            if (view != null)
            {
                var vm = view.ViewModel as ISessionConnectViewModel;
                vm.BeginEdit();
                sessionWindow.ShowDialog();

                if (vm.ShowDialogResult.Value)
                {
                    CreateSession(vm);
                }
            }
        }

        /// <summary>
        /// Enabled only with an empty selection, the same case in which Add creates a session.
        /// </summary>
        private bool CanExecuteCreateSessionCommand(object argument)
        {
            return SelectedItems.Count == 0;
        }

        /// <summary>
        /// Adds a subscription under the first selected item when it is a session and moves the
        /// selection from that session to the new subscription. Each Remove and Add pushes the
        /// selection to the structure, and any error is logged.
        /// </summary>
        private void ExecuteCreateSubscriptionCommand(object argument)
        {
            try
            {
                if (SelectedItems[0] is SessionDisplayItem)
                {
                    var sessionDI = SelectedItems[0] as SessionDisplayItem;
                    var subscription = ProjectStructure.CreateSubscription(sessionDI);
                    sessionDI.IsSelected = false;
                    SelectedItems.Remove(sessionDI);

                    subscription.IsSelected = true;
                    SelectedItems.Add(subscription);
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ProjectViewModel", ex.Message, ex);
            }
        }


        /// <summary>
        /// Only the first item is tested, so the command is enabled even when further items follow
        /// a selected session.
        /// </summary>
        private bool CanExecuteCreateSubscriptionCommand(object argument)
        {
            if (SelectedItems.Count <= 0) { return false; }
            return SelectedItems[0] is SessionDisplayItem;
        }

        /// <summary>
        /// Creates a monitored data item.
        /// </summary>
        private void ExecuteCreateMonitoredItemCommand(object argument)
        {
            // The new item, named "NewItem" with a null node id and the Variable node class, goes
            // into the structure's SelectedSubscription rather than into the selected item, and
            // then becomes the only selection.
            try
            {
                SelectCreated(
                    ProjectStructure.CreateMonitoredItem(
                    ProjectStructure.SelectedSubscription,
                    "NewItem", new ExpandedNodeId((NodeId)null), NodeClass.Variable, true));
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(
                    TraceMasks.Error,
                    "ProjectViewModel",
                    ex.Message, ex);
            }
        }

        /// <summary>
        /// Handles a node dropped from the configuration browse tree. It first rejects drop targets
        /// belonging to a session other than the structure's selected session, then branches on the
        /// node class: Object nodes become event or data items, Method nodes become method items
        /// under their parent object, and all other classes become monitored items.
        /// </summary>
        public void CreateMIForConfigurationBrowseNode(
            ReferenceDescriptionDisplayItem refNode, BaseDisplayItem onDrop)
        {
            // A null drop target skips these checks. Example: with session A selected, a drop onto
            // a subscription of session B returns without creating anything.
            if (onDrop != null)
            {
                if (onDrop is SessionDisplayItem && (onDrop as SessionDisplayItem) != ProjectStructure.SelectedSession)
                {
                    return;
                }
                if (onDrop is SubscriptionDisplayItem && (onDrop as SubscriptionDisplayItem).Session != ProjectStructure.SelectedSession)
                {
                    return;
                }
                if (onDrop is BaseMonitoredItemDisplayItem && (onDrop as BaseMonitoredItemDisplayItem).Subscription.Session != ProjectStructure.SelectedSession)
                {
                    return;
                }
                if (onDrop is MethodDisplayItem && (onDrop as MethodDisplayItem).Subscription.Session != ProjectStructure.SelectedSession)
                {
                    return;
                }
            }

            // A placeholder item is added to the current subscription first; CreateMI later turns
            // it into the real item, or it is deleted again if reading the node fails.
            if (refNode.NodeClass == NodeClass.Object)
            {
                var dummyItem = ProjectStructure.AddDummyMonitorItem(ProjectStructure.GetCurrentSubscription(), refNode.NodeClass);

                // A null HasEventNotifier means the flag has not been read yet, so the node is
                // read on a worker thread; once set, later drops of the same node skip the read.
                if (refNode.HasEventNotifier == null)
                {
                    var worker = new BackgroundWorker();
                    worker.DoWork
                        += (sender, e) =>
                        {

                            // The NodeId is rebuilt from the reference's identifier and namespace
                            // index. Any exception here, including a node that is not an
                            // ObjectNodeEx, reaches RunWorkerCompleted as e.Error.
                            var node = ProjectStructure.SelectedSession.Session.ReadNode(new NodeId(refNode.ReferenceDescription.NodeId.Identifier, refNode.ReferenceDescription.NodeId.NamespaceIndex));
                            refNode.HasEventNotifier = (node as ObjectNodeEx).HasEventNotifier;
                        };
                    worker.RunWorkerCompleted
                        += (sender, e) =>
                        {
                            // On failure the error is logged and the placeholder is deleted from
                            // the project and removed from the tree.
                            if (e.Error != null)
                            {
                                ApplicationManagement.Log(TraceMasks.Error, "ProjectViewModel", e.Error.Message, e.Error);
                                ProjectStructure.DeleteMonitoredItems(new List<BaseMonitoredItemDisplayItem>() { dummyItem });

                                ProjectStructure.RemoveMonitoredItemFromTreeStructure(dummyItem);
                            }
                            else
                            {
                                CreateMI(refNode, onDrop, dummyItem);
                            }

                        };

                    worker.RunWorkerAsync();
                }
                else
                {
                    // The flag is already known, so the item is created at once without a server
                    // read.
                    CreateMI(refNode, onDrop, dummyItem);
                }
            }
            else if (refNode.NodeClass == NodeClass.Method)
            {
                NodeId objectId;
                NodeId methodId;

                // The method's object is taken from its parent in the browse tree, one level
                // higher when that parent is a reference type grouping node.
                var parentNode = (ReferenceDescriptionDisplayItem)refNode.Parent;
                // allow Interface methods
                if (parentNode != null && parentNode.IsAReferenceTypeDisplayItem)
                {
                    parentNode = (ReferenceDescriptionDisplayItem)parentNode.Parent;
                }

                if (parentNode != null)
                {
                    // Only an Object or ObjectType parent supplies an object id; any other class
                    // is logged, and a null parent does nothing and logs nothing.
                    if (parentNode.NodeClass == NodeClass.Object || parentNode.NodeClass == NodeClass.ObjectType)
                    {

                        try
                        {
                            objectId = new NodeId(parentNode.ReferenceDescription.NodeId.Identifier, parentNode.ReferenceDescription.NodeId.NamespaceIndex);
                            methodId = new NodeId(refNode.ReferenceDescription.NodeId.Identifier, refNode.ReferenceDescription.NodeId.NamespaceIndex);
                            // GetSubscription creates a new subscription when the drop target is a
                            // session, and returns null when the target is null or of another
                            // kind.
                            ProjectStructure.CreateMethod(GetSubscription(onDrop), refNode.GetAliasName(), objectId, methodId);
                        }
                        catch (Exception ex)
                        {
                            ApplicationManagement.Log(TraceMasks.Error, "ProjectViewModel", "Unexpected error creating method item: " + ex.Message, ex);
                        }
                    }
                    else
                    {
                        ApplicationManagement.Log(TraceMasks.Error, "ProjectViewModel", "Cannot get the method's Object Id", null);
                    }
                }
            }
            else
            {
                try
                {
                    // Nothing is created when no subscription can be found or created for the drop
                    // target, for example a null target.
                    var di = GetSubscription(onDrop);
                    if (di != null)
                    {
                        ProjectStructure.CreateProcessingMonitoredItem(di, refNode, null);
                    }
                }
                catch (Exception ex)
                {
                    ApplicationManagement.Log(
                        TraceMasks.Error,
                        "ProjectViewModel", "Unexpected error creating monitored item: " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Callers reach here only after HasEventNotifier has a value. Event notifiers open the
        /// events log view if it is closed and become event items in the current subscription;
        /// other objects become monitored items in the drop target's subscription, reusing the
        /// placeholder.
        /// </summary>
        private void CreateMI(ReferenceDescriptionDisplayItem refNode, BaseDisplayItem onDrop, MonitoredItemDisplayItem dummyItem)
        {
            try
            {
                if (refNode.HasEventNotifier.Value)
                {
                    if (!ShellViewModel.IsEventsViewOpen)
                    {
                        ShellViewModel.OpenEventsLogViewCommand.Execute(null);
                    }
                    ProjectStructure.CreateProcessingEventItem(ProjectStructure.GetCurrentSubscription(),
                        refNode.GetAliasName(), refNode.ReferenceDescription.NodeId, dummyItem);
                }
                else
                {
                    ProjectStructure.CreateProcessingMonitoredItem(GetSubscription(onDrop), refNode, dummyItem);
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(
                    TraceMasks.Error,
                    "ProjectViewModel", "Unexpected error creating item: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Resolves the subscription for a drop target. A subscription is returned as is, a session
        /// gets a new subscription on every call, and method, monitored and event items give their
        /// owning subscription; null or any other kind gives null.
        /// </summary>
        private SubscriptionDisplayItem GetSubscription(BaseDisplayItem it)
        {
            if (it is SubscriptionDisplayItem)
            {
                return it as SubscriptionDisplayItem;
            }
            var session = it as SessionDisplayItem;
            if (session != null)
            {
                return ProjectStructure.CreateSubscription(session);
            }
            if (it is MethodDisplayItem)
            {
                return ((MethodDisplayItem)it).Subscription;
            }
            if (it is MonitoredItemDisplayItem)
            {
                return (it as MonitoredItemDisplayItem).Subscription;
            }
            if (it is EventItemDisplayItem)
            {
                return ((EventItemDisplayItem)it).Subscription;
            }

            return null;

        }

        /// <summary>
        /// Makes the given item the only selection, leaving it empty when null, and then signals a
        /// change of the Sessions property through _helpTopic.
        /// </summary>
        private void SelectCreated(BaseDisplayItem di)
        {
            UnselectAll();
            if (di != null)
            {
                di.IsSelected = true;
                SelectedItems.Add(di);
            }

            OnPropertyChanged(_helpTopic);
        }
        #endregion Create

        /// <summary>
        /// Flags are cleared before the list is emptied so no item stays marked selected after it
        /// leaves the list.
        /// </summary>
        private void UnselectAll()
        {
            foreach (var item in SelectedItems)
            {
                item.IsSelected = false;
            }
            SelectedItems.Clear();
        }

        /// <summary>
        /// Needs exactly one selected item that is a monitored item or a subscription, although
        /// ExecuteCreateMonitoredItemCommand adds to the structure's SelectedSubscription.
        /// </summary>
        private bool CanExecuteCreateMonitoredItemCommand(object argument)
        {
            if (SelectedItems.Count != 1)
            {
                return false;
            }

            return SelectedItems[0] is MonitoredItemDisplayItem || SelectedItems[0] is SubscriptionDisplayItem;
        }

        public DelegateCommand<object> AddCommand
        {
            get
            {
                if (_addCommand == null)
                {
                    _addCommand = new DelegateCommand<object>(
                        ExecuteAddCommand,
                        CanExecuteAddCommand);
                }
                return _addCommand;
            }
        }

        /// <summary>
        /// Executes the add command.
        /// </summary>
        /// <param name="argument">The command argument.</param>
        private void ExecuteAddCommand(object argument)
        {
            // Dispatches on the first selected item: nothing selected creates a session, a session
            // gets a subscription, and a subscription or monitored item gets a monitored item. Any
            // other first item does nothing.
            if (SelectedItems.Count == 0)
            {
                CreateSessionCommand.Execute(null);
            }
            else if (SelectedItems[0] is SessionDisplayItem)
            {
                CreateSubscriptionCommand.Execute(null);
            }
            else if (SelectedItems[0] is SubscriptionDisplayItem)
            {
                CreateMonitoredItemCommand.Execute(null);
            }
            else if (SelectedItems[0] is BaseMonitoredItemDisplayItem)
            {
                CreateMonitoredItemCommand.Execute(null);
            }
        }

        /// <summary>
        /// Determines whether [can execute add command] [the specified argument].
        /// </summary>
        /// <param name="argument">The command argument.</param>
        /// <returns>
        /// 	<c>true</c> if [can execute add command] [the specified argument]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteAddCommand(object argument)
        {
            // With nothing selected, Add creates a session.
            if (SelectedItems.Count == 0)
            {
                return true;
            }

            // for methods nothing can be added
            if (SelectedItems.Count > 0 && SelectedItems[0] is MethodDisplayItem)
            {
                return false;
            }

            // Beyond the cases above, at most one item may be selected; two selected monitored
            // items give false.
            return SelectedItems.Count <= 1;
        }

        /// <summary>
        /// Deletes the first selected session or subscription, or all selected monitored and method
        /// items, and then selects a neighbour: the item now at the deleted index, else the last
        /// remaining sibling, else the parent. Errors raised before the worker starts are logged by
        /// the outer catch.
        /// </summary>
        private void ExecuteDeleteCommand(object argument)
        {
            try
            {
                if (SelectedItems.Count == 0)
                {
                    return;
                }
                else if (SelectedItems[0] is SessionDisplayItem)
                {
                    // The index is taken before deletion to choose the next session. Example: with
                    // [A, B, C], deleting B at index 1 leaves [A, C] and selects C; deleting C at
                    // index 2 leaves [A, B], and since 2 is not less than 2, the last one, B, is
                    // selected.
                    int whichSession = ProjectStructure.Sessions.IndexOf((SessionDisplayItem)SelectedItems[0]);

                    // The session leaves the selection before it is deleted, so the selection
                    // never holds a deleted session.
                    SelectedItems[0].IsSelected = false;
                    SelectedItems.RemoveAt(0);

                    ProjectStructure.DeleteSession(ProjectStructure.Sessions[whichSession]);


                    // select another session if any
                    if (ProjectStructure.Sessions.Count > whichSession)
                    {
                        ProjectStructure.Sessions[whichSession].IsSelected = true;
                        SelectedItems.Add(ProjectStructure.Sessions[whichSession]);
                    }
                    else if (ProjectStructure.Sessions.Count > 0)
                    {
                        ProjectStructure.Sessions[ProjectStructure.Sessions.Count - 1].IsSelected = true;
                        SelectedItems.Add(ProjectStructure.Sessions[ProjectStructure.Sessions.Count - 1]);
                    }
                } //end if (SelectedItems[0] is SessionDisplayItem)
                else if (SelectedItems[0] is SubscriptionDisplayItem)
                {
                    SessionDisplayItem sd = null;
                    int whichSubscription = 0;

                    var localSubscriptionDisplayItem = SelectedItems[0] as SubscriptionDisplayItem;

                    // Scans every session to find the owner. If none contains the subscription, sd
                    // stays null and the access below throws, which the outer catch logs.
                    foreach (var session in ProjectStructure.Sessions)
                    {
                        if (session.Subscriptions.Contains(localSubscriptionDisplayItem))
                        {
                            //Must release the selection first. The Project.SubscriptionDisplayItem.DoIsSelectedChanged() does an WPF update.
                            //However WPF does not update correctly the p Project.SubscriptionDisplayItem objects during the Validate call
                            //But if we release selection first, WPF refresh in other spot and also updates the subscription
                            localSubscriptionDisplayItem.IsSelected = false;
                            SelectedItems.Remove(localSubscriptionDisplayItem);

                            // The index is read before DeleteSubscription, so it is the deleted
                            // subscription's position in its session.
                            whichSubscription = session.Subscriptions.IndexOf(localSubscriptionDisplayItem);
                            ProjectStructure.DeleteSubscription(localSubscriptionDisplayItem);
                            sd = session;
                        }
                    }

                    // Same neighbour rule as for sessions; when the session has no subscriptions
                    // left, the session itself is selected. Example: deleting the only
                    // subscription S1 leaves a count of 0, so the session is selected.
                    if (sd.Subscriptions.Count > whichSubscription)
                    {
                        sd.Subscriptions[whichSubscription].IsSelected = true;
                        SelectedItems.Add(sd.Subscriptions[whichSubscription]);
                    }
                    else if (sd.Subscriptions.Count > 0)
                    {
                        sd.Subscriptions[sd.Subscriptions.Count - 1].IsSelected = true;
                        SelectedItems.Add(sd.Subscriptions[sd.Subscriptions.Count - 1]);
                    }
                    else
                    {
                        sd.IsSelected = true;
                        SelectedItems.Add(sd);
                    }
                }
                else if (SelectedItems[0] is BaseMonitoredItemDisplayItem || SelectedItems[0] is MethodDisplayItem)
                {
                    var whichMonitoredItem = 0;
                    SubscriptionDisplayItem sd = null;

                    // Monitored items already marked busy are skipped, so a repeated delete does
                    // not take them twice; the rest are marked busy here. Method items are always
                    // taken, and other kinds in a mixed selection are ignored.
                    IList<BaseDisplayItem> itemsToDelete =
                        new List<BaseDisplayItem>();
                    foreach (var di in SelectedItems)
                    {
                        if (di is BaseMonitoredItemDisplayItem && !(di as ProjectItemDisplayItem).IsBusy)
                        {
                            (di as ProjectItemDisplayItem).IsBusy = true;
                            itemsToDelete.Add(di);
                        }
                        else if (di is MethodDisplayItem)
                        {
                            itemsToDelete.Add(di);
                        }
                    }

                    // Kept in a field so CanExecuteDeleteCommand can see that a delete is running.
                    _deleteWorker = new BackgroundWorker();
                    _deleteWorker.DoWork +=
                        (sender, e) =>
                        {
                            // Re-evaluated at the start of the work, while the worker is busy, so
                            // Delete turns disabled.
                            DeleteCommand.RaiseCanExecuteChanged();

                            // Monitored and event items are collected for one DeleteMonitoredItems
                            // call, while methods are deleted one by one with DeleteMethod.
                            var itemsToRemove = new List<BaseMonitoredItemDisplayItem>();
                            foreach (var di in itemsToDelete)
                            {
                                if (di is MonitoredItemDisplayItem)
                                {
                                    var mi = di as MonitoredItemDisplayItem;
                                    mi.IsCollectingValues = false;
                                    mi.DetachEventsBeforeDelete();
                                    sd = mi.Subscription;
                                    // sd and whichMonitoredItem are overwritten for each item, so
                                    // afterwards they describe the last item processed. Example:
                                    // deleting items at indexes 2 and 5 of one subscription leaves
                                    // whichMonitoredItem at 5, read before removal.
                                    whichMonitoredItem = sd.ChildrenItems.IndexOf(mi);
                                    itemsToRemove.Add(mi);
                                }
                                else if (di is MethodDisplayItem)
                                {
                                    var mi = di as MethodDisplayItem;
                                    sd = mi.Subscription;
                                    whichMonitoredItem = sd.ChildrenItems.IndexOf(mi);
                                    mi.IsSelected = false;
                                    ProjectStructure.DeleteMethod(mi);
                                }
                                else
                                {
                                    var itemDI = di as EventItemDisplayItem;
                                    sd = itemDI.Subscription;
                                    itemDI.SetCreator(null);
                                    whichMonitoredItem = sd.ChildrenItems.IndexOf(itemDI);
                                    itemDI.IsSelected = false;
                                    itemsToRemove.Add(itemDI);
                                }
                            }

                            ProjectStructure.DeleteMonitoredItems(itemsToRemove);
                            // The processed list is handed to RunWorkerCompleted, which removes
                            // the items from the tree.
                            e.Result = itemsToDelete;
                        };
                    _deleteWorker.RunWorkerCompleted +=
                        (sender, e) =>
                        {
                            // e.Result is not read when DoWork threw, since reading it would
                            // rethrow that error, so nothing is removed from the tree in that case.
                            // The selection is still reset, and the error is then logged and
                            // rethrown.
                            var itemsDI = e.Error == null ? e.Result as IList<BaseDisplayItem> : null;
                            // Monitored items are removed from the tree in one batch, while method
                            // and event items are removed one by one.
                            if (itemsDI != null)
                            {
                                var itemsToRemove = new List<MonitoredItemDisplayItem>();
                                foreach (var di in itemsDI)
                                {
                                    if (di is MonitoredItemDisplayItem)
                                    {
                                        itemsToRemove.Add(di as MonitoredItemDisplayItem);
                                    }
                                    else if (di is MethodDisplayItem)
                                    {
                                        ProjectStructure.RemoveMethod(di as MethodDisplayItem);
                                    }
                                    else
                                    {
                                        ProjectStructure.RemoveEvent(di as EventItemDisplayItem);
                                    }
                                }

                                ProjectStructure.RemoveMonitoredItems(itemsToRemove);
                            }


                            // The selection is reset even when DoWork failed, using the sd and
                            // index captured on the worker thread.
                            SelectedItems.Clear();

                            if (sd != null)
                            {
                                // Same neighbour rule over the subscription's children. Example:
                                // with [a, b, c, d], deleting b at index 1 leaves [a, c, d] and
                                // selects c; with no children left the subscription is selected.
                                if (sd.ChildrenItems.Count > whichMonitoredItem)
                                {
                                    sd.ChildrenItems[whichMonitoredItem].IsSelected = true;
                                    SelectedItems.Add(sd.ChildrenItems[whichMonitoredItem]);
                                }
                                else if (sd.ChildrenItems.Count > 0)
                                {
                                    sd.ChildrenItems[sd.ChildrenItems.Count - 1].IsSelected = true;
                                    SelectedItems.Add(sd.ChildrenItems[sd.ChildrenItems.Count - 1]);
                                }
                                else
                                {
                                    sd.IsSelected = true;
                                    SelectedItems.Add(sd);
                                }
                            }
                            // Re-evaluated after the deletion so the Delete button reflects the
                            // finished worker.
                            DeleteCommand.RaiseCanExecuteChanged();

                            if (e.Error != null)
                            {
                                ApplicationManagement.Log(TraceMasks.Error, "ProjectViewModel.ExecuteDeleteCommand", e.Error.Message, e.Error);
                                // Rethrown from the completion handler; the try in
                                // ExecuteDeleteCommand has returned long before and does not catch
                                // it.
                                throw e.Error;
                            }
                        };

                    _deleteWorker.RunWorkerAsync();
                } // end if (SelectedItems[0] is BaseMonitoredItemDisplayItem)
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ProjectViewModel", ex.Message, ex);
            }
        }

        /// <summary>
        /// Disabled while a delete worker is running or when nothing is selected. A first selected
        /// method always enables it; otherwise ProjectCommands.IsEnabled decides.
        /// </summary>
        private bool CanExecuteDeleteCommand(object argument)
        {
            if (_deleteWorker != null)
            {
                if (_deleteWorker.IsBusy)
                {
                    return false;
                }
            }
            if (SelectedItems.Count == 0)
            {
                return false;
            }

            // allow delete for methods regardless if the client is connected or subscribed
            if (SelectedItems[0] is MethodDisplayItem)
            {
                return true;
            }

            return ProjectCommands.IsEnabled;
        }

        /// <summary>
        /// Only Delete depends on ProjectCommands.IsEnabled, so only its state is re-evaluated
        /// here.
        /// </summary>
        private void ProjectCommands_CommandsEnablingChanged(object sender, EventArgs e)
        {
            DeleteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Opens the properties view through the shell.
        /// </summary>
        private void ExecuteShowPropertiesCommand(object argument)
        {
            ShellViewModel.OpenPropertiesViewCommand.Execute(null);
        }

        private bool CanExecuteShowPropertiesCommand(object argument)
        {
            // Disabled once the properties view is open, even when items are selected.
            return SelectedItems.Count > 0 && !ShellViewModel.IsPropertiesViewOpen;
        }

        /// <summary>
        /// Opens the values log view if it is closed, turns on collection for every selected
        /// monitored item and notifies the structure of the selection.
        /// </summary>
        private void ExecuteStartLogValuesCommand(object argument)
        {
            if (!ShellViewModel.IsDataChangesViewOpen)
            {
                ShellViewModel.OpenValuesLogViewCommand.Execute(null);
            }

            // Event items in the selection are skipped.
            foreach (MonitoredItemDisplayItem selectedItem in SelectedItems.OfType<MonitoredItemDisplayItem>())
            {
                selectedItem.IsCollectingValues = true;
            }
            ProjectStructure.OnSelectionChanged(this);
        }

        /// <summary>
        /// The first selected item must be a monitored item, and any method in the selection
        /// disables the command. allDisabled stays true only while every monitored item checked is
        /// already collecting, so Start is enabled when at least one is not. Example: [a
        /// collecting, b not] gives true.
        /// </summary>
        private bool CanExecuteStartLogValuesCommand(object argument)
        {
            if (SelectedItems.Count == 0 || !(SelectedItems[0] is MonitoredItemDisplayItem))
            {
                return false;
            }

            var allDisabled = true;
            foreach (BaseDisplayItem bdi in SelectedItems)
            {
                if (bdi is MethodDisplayItem)
                {
                    return false;
                }
                else if (bdi is MonitoredItemDisplayItem)
                {
                    if (!(bdi as MonitoredItemDisplayItem).IsCollectingValues)
                    {
                        allDisabled = false;
                    }
                }
            }

            return !allDisabled;
        }

        /// <summary>
        /// Turns off collection for every selected monitored item and notifies the structure, with
        /// no view opened or closed.
        /// </summary>
        private void ExecuteStopLogValuesCommand(object argument)
        {
            foreach (MonitoredItemDisplayItem selectedItem in SelectedItems.OfType<MonitoredItemDisplayItem>())
            {
                selectedItem.IsCollectingValues = false;
            }
            ProjectStructure.OnSelectionChanged(this);
        }

        private bool CanExecuteStopLogValuesCommand(object argument)
        {
            // The first item must be a monitored item: [subscription, item] gives false even when
            // the item is collecting.
            if (SelectedItems.Count == 0 || !(SelectedItems[0] is MonitoredItemDisplayItem))
            {
                return false;
            }

            // anyCollecting becomes true when any selected item is collecting, so Stop is enabled
            // if at least one item is logging.
            var anyCollecting = false;
            foreach (BaseDisplayItem di in SelectedItems)
            {
                // Any method in the selection disables Stop, whatever the other items' states.
                if (di is MethodDisplayItem)
                {
                    return false;
                }
                else if (di is MonitoredItemDisplayItem)
                {
                    if ((di as MonitoredItemDisplayItem).IsCollectingValues)
                    {
                        anyCollecting = true;
                    }
                }
            }

            return anyCollecting;
        }
        #endregion //private methods

        #region overrides
        /// <summary>
        /// When this tool window is activated it becomes the structure's active window and sends a
        /// snapshot of its current selection, so the shared selection again matches this window.
        /// </summary>
        protected override void OnWindowActivated()
        {
            base.OnWindowActivated();
            ProjectStructure.ActiveWindowTitle = Title;

            var l = new List<BaseDisplayItem>();
            l.AddRange(SelectedItems);
            ProjectStructure.Select(this, l);
        }
        #endregion
        #endregion private methods

        #endregion private methods
    }
}
