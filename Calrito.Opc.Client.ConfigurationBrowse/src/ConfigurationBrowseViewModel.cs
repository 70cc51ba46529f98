/*
 * Shows the OPC UA address space of the session selected in the shared project structure as a
 * tree, and turns the user's picks in that tree into monitored items, event items or method items.
 * Selection events from the project structure swap the session this view model listens to, which
 * rewires the session's state-change and browse-continuation handlers and re-raises Nodes so the
 * tree rebinds. Two long operations, locating a typed NodeId and monitoring all children of a
 * node, run on a BackgroundWorker kept in one shared field. While they run, the busy spinner
 * service shows progress and can request cancellation, which the worker loops poll between steps.
 * The browse options and search dialogs are modal, and closing an accepted options dialog runs a
 * refresh that copies the chosen options into the session's browse description. Command
 * availability is recomputed whenever the session, the selected item or a property of that item
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using Opc.Ua;
using Opc.Ua.Client;
using Calrito.Opc.Client.ControlLibrary.TreeViewLoadOnDemand;
using Calrito.Opc.Client.Interfaces.Services;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Interfaces;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Client;
using Calrito.Opc.Ua.Client.Nodes;
using BrowseOptionsView = Calrito.Opc.Client.ConfigurationBrowse.BrowseOptions.BrowseOptionsView;
using BrowseOptionsViewModel = Calrito.Opc.Client.ConfigurationBrowse.BrowseOptions.BrowseOptionsViewModel;

namespace Calrito.Opc.Client.ConfigurationBrowse
{
    /// <summary>
    /// Holds one selected session and one selected tree item at a time; most commands read these
    /// two values, so both setters raise CanExecuteChanged for the commands that depend on them.
    /// </summary>
    public class ConfigurationBrowseViewModel : BaseViewModel, IConfigurationBrowseViewModel
    {
        #region Fields

        /// <summary>
        /// Last browse options dialog that was opened. It is kept after the dialog closes so
        /// RefreshCommand and the close handler can read the chosen options and its WasCancelled
        /// flag. It stays null until the options command has run once.
        /// </summary>
        private IView<IBrowseOptionsViewModel> _viewBrowseOptions;
        private IShellViewModel _shellViewModel;
        /// <summary>
        /// Set by CancelBrowseCommand and reset in Session_MoreBrowseReferences, so one request
        /// cancels at most one continuation of a browse.
        /// </summary>
        private bool _cancelBrowseRequested;
        private ProjectStructure _projectStructure;
        private IBusySpinnerControlService _busySpinnerControlService;
        /// <summary>
        /// Shared by the search and monitor-children operations. Starting either one replaces the
        /// reference, so spinner cancellation and the CancellationPending checks always apply to
        /// the most recently started worker.
        /// </summary>
        private BackgroundWorker _backgroundWorker;
        private ReferenceDescriptionDisplayItem _selectedItem;
        private DelegateCommand<object> _refreshCommand;
        private DelegateCommand<object> _searchNodeIdCommand;
        private DelegateCommand<object> _browseOptionsCommand;
        private DelegateCommand<object> _showReferencesCommand;
        private DelegateCommand<object> _showPropertiesCommand;
        private DelegateCommand<object> _cancelBrowseCommand;
        private DelegateCommand<object> _monitorAllChildrenCommand;

        private const string _helpTopic = "Browsing";
        /// <summary>
        /// Subscription state saved when monitoring all children disconnects an empty subscription.
        /// The completion handler reconnects according to it and then resets it to Disconnected, so
        /// a later run that disconnects nothing also reconnects nothing.
        /// </summary>
        private State m_lastSubscriptionState;
        /// <summary>
        /// True from a session swap until the next window activation, or until the first non-null
        /// selection made while another window is active; while it is true, SelectedItem neither
        /// hooks nor unhooks item property changes.
        /// </summary>
        private bool _sessionChanged;
        private SessionDisplayItem _sessionDisplayItem;
        private ConfigurationBrowseToolbar _toolbar;

        #endregion

        #region Constructors

        /// <summary>
        /// Event wiring is left to Initialize because ProjectStructure and
        /// BusySpinnerControlService are set through properties and are still null when the
        /// constructor runs.
        /// </summary>
        public ConfigurationBrowseViewModel()
            : base()
        {
            Title = "Configuration Browse";
            Name = "ConfigurationBrowse";
            HelpTopicId = _helpTopic;
        }

        #endregion

        #region Initialize Method

        /// <summary>
        /// Must run after ProjectStructure and BusySpinnerControlService have been assigned, or the
        /// subscriptions throw NullReferenceException. Each call subscribes the handlers again, so
        /// calling it twice makes each event fire its handler twice.
        /// </summary>
        public override void Initialize()
        {
            ProjectStructure.SelectionChanged += _projectStructure_SelectionChanged;
            BusySpinnerControlService.CancelBusyBackgroundProcesses += _busySpinnerControlService_CancelBusyBackgroundProcesses;
        }

        private void _projectStructure_SelectionChanged(object sender, EventArgs e)
        {
            // A change raised by the project structure first clears the session. The setter then
            // unhooks the old session, and the assignment below counts as a change even when the
            // same session is selected again, which rehooks it and re-raises Nodes.
            if (sender is ProjectStructure)
            {
                SessionDisplayItem = null;
            }
            // Changes from senders of any other type leave the current session untouched.
            if (
                sender is IDataAccessDocumentViewModel ||
                   sender is IProjectViewModel ||
                sender is IShellViewModel ||
                sender is ProjectStructure)
            {
                SessionDisplayItem = ProjectStructure.SelectedSession;
            }

        }

        private void _busySpinnerControlService_CancelBusyBackgroundProcesses(object sender, EventArgs e)
        {
            // Only a running worker is cancelled. CancelAsync merely sets CancellationPending; the
            // DoWork loops poll it and stop at their next check.
            if (_backgroundWorker != null && _backgroundWorker.IsBusy)
            {
                _backgroundWorker.CancelAsync();
            }
        }
        #endregion

        #region Imports

        /// <summary>
        /// The three import properties are plain field wrappers with no change notification.
        /// </summary>
        public ProjectStructure ProjectStructure
        {
            get { return _projectStructure; }
            set { _projectStructure = value; }
        }

        public IShellViewModel ShellViewModel
        {
            get { return _shellViewModel; }
            set { _shellViewModel = value; }
        }

        public IBusySpinnerControlService BusySpinnerControlService
        {
            get { return _busySpinnerControlService; }
            set { _busySpinnerControlService = value; }
        }

        /// <summary>
        /// Raises only SessionConnected; Nodes and the command states are not refreshed here.
        /// </summary>
        private void UpdateSessionStateBrowseView()
        {
            OnPropertyChanged(nameof(SessionConnected));
        }
        #endregion

        #region Commands

        /// <summary>
        /// Get the command to refresh the Browse View
        /// </summary>
        public DelegateCommand<object> RefreshCommand
        {
            get
            {
                // Created once and cached, so RaiseCanExecuteChanged calls reach the same instance
                // the view is bound to. The other command properties follow the same pattern.
                if (_refreshCommand == null)
                {
                    _refreshCommand = new DelegateCommand<object>(ExecuteRefreshCommand, CanExecuteRefreshCommand);
                }
                return _refreshCommand;
            }
        }

        /// <summary>
        /// method to refresh the selected item
        /// </summary>
        /// <param name="argument">Command argument</param>
        private void ExecuteRefreshCommand(object argument)
        {
            // Resets the selected node so its children are browsed again, first applying the
            // options from the last confirmed options dialog.
            try
            {
                if (SelectedItem != null)
                {
                    // Nothing happens for an item without a Children collection.
                    if (SelectedItem.Children != null)
                    {
                        // Replacing the children with the single placeholder DummyChild marks the
                        // node as not loaded. ForceReloadChildren makes the next load browse the
                        // server again instead of reusing earlier results.
                        SelectedItem.Children.Clear();
                        SelectedItem.Children.Add(SelectedItem.DummyChild);
                        SelectedItem.ForceReloadChildren = true;

                        // Options are taken from the last options dialog only when it was
                        // confirmed; otherwise the session's current browse description is used
                        // unchanged.
                        if (_viewBrowseOptions != null)
                        {
                            var viewmodel = _viewBrowseOptions.ViewModel as Calrito.Opc.Client.ConfigurationBrowse.BrowseOptions.BrowseOptionsViewModel;
                            if (viewmodel.BrowseOptionDisplayItem != null && !viewmodel.WasCancelled)
                            {
                                SessionDisplayItem.Session.BrowseDescription.BrowseDirection = viewmodel.BrowseOptionDisplayItem.BrowseDirection;
                                SessionDisplayItem.Session.BrowseDescription.MaxReferencesReturned = viewmodel.BrowseOptionDisplayItem.MaxReferencesReturned;
                                SessionDisplayItem.Session.BrowseDescription.IncludeSubtypes = viewmodel.BrowseOptionDisplayItem.IncludeReferenceSubTypes;
                                // ContinueUntilDone is always set to true here, whatever the
                                // dialog holds.
                                SessionDisplayItem.Session.BrowseDescription.ContinueUntilDone = true;
                                SessionDisplayItem.Session.BrowseDescription.NodeClassMask = viewmodel.BrowseOptionDisplayItem.NodeClassMask;

                                // When no reference type is selected, the description keeps the
                                // ReferenceTypeId it already had.
                                if (viewmodel.BrowseOptionDisplayItem.SelectedReferenceType != null)
                                {
                                    SessionDisplayItem.Session.BrowseDescription.ReferenceTypeId =
                                         viewmodel.BrowseOptionDisplayItem.SelectedReferenceType.ReferenceTypeId;
                                }
                            }
                        }
                        // The selected item's own session is given the current session's
                        // description, so reloading the item uses the updated options.
                        if (SessionDisplayItem != null)
                        {
                            SelectedItem.SessionDisplayItem.Session.BrowseDescription = SessionDisplayItem.Session.BrowseDescription;
                        }
                        // Expanding the item starts the reload while ForceReloadChildren is still
                        // true. The flag is cleared right afterwards, so only this load is forced.
                        SelectedItem.IsExpanded = true;
                        OnPropertyChanged(nameof(Nodes));
                        SelectedItem.ForceReloadChildren = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel.ExecuteRefreshCommand error: ", ex.Message, ex);
            }
        }

        /// <summary>
        /// method called to check if can execute method to refresh the selected item
        /// </summary>
        /// <param name="argument">Command argument</param>
        /// <returns>true if can refresh</returns>
        private bool CanExecuteRefreshCommand(object argument)
        {
            // Disabled when nothing is selected and for items flagged IsAReferenceTypeDisplayItem.
            return (SelectedItem != null) && !SelectedItem.IsAReferenceTypeDisplayItem;
        }

        /// <summary>
        /// Get the command to search for a NodeId
        /// </summary>
        public DelegateCommand<object> SearchNodeIdCommand
        {
            get
            {
                if (_searchNodeIdCommand == null)
                {
                    _searchNodeIdCommand = new DelegateCommand<object>(ExecuteSearchNodeIdCommand, CanExecuteSearchNodeIdCommand);
                }
                return _searchNodeIdCommand;
            }
        }

        /// <summary>
        /// method to search for a NodeId
        /// </summary>
        /// <param name="argument">Command argument</param>
        private void ExecuteSearchNodeIdCommand(object argument)
        {
            // Works in two phases: first a modal search dialog, and then, if the dialog does not
            // settle the search, a background walk from the typed NodeId up to the root.
            try
            {
                SearchView searchView = new SearchView();
                SearchViewModel viewmodel = (searchView.ViewModel as SearchViewModel);
                viewmodel.SessionDisplayItem = _sessionDisplayItem;
                searchView.ViewModel.CloseViewRequested += ViewModel_CloseViewRequested;
                Window window = searchView as Window;
                if (searchView != null)
                {
                    window.ShowDialog();
                    // A confirmed dialog that yields a tree item selects that item and ends. A
                    // confirmed dialog without one falls through to the background search using
                    // the session's SearchNodeId, and a dialog that was not confirmed ends the
                    // command.
                    if (viewmodel.ShowDialogResult == true)
                    {
                        if (viewmodel.SelectedItem != null && viewmodel.SelectedItem.ReferenceItem != null)
                        {
                            viewmodel.SelectedItem.ReferenceItem.IsSelected = true;
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel.ExecuteSearchNodeIdCommand error: ", ex.Message, ex);
            }

            try
            {
                // The background phase runs only when the session holds a non-empty SearchNodeId
                // string, which is passed to DoWork as its argument.
                if (!string.IsNullOrEmpty(_sessionDisplayItem?.SearchNodeId))
                {
                    // The new worker replaces the shared field, so spinner cancellation applies to
                    // this search from now on.
                    _backgroundWorker = new BackgroundWorker();
                    _backgroundWorker.DoWork += BackgroundWorker_ExecuteSearchNodeIdCommandDoWork;
                    _backgroundWorker.RunWorkerCompleted += BackgroundWorker_ExecuteSearchNodeIdCommandDoWorkCompleted;
                    _backgroundWorker.WorkerSupportsCancellation = true;
                    // The spinner shows the search message with a cancel button, and the busy
                    // state stays on until the completion handler clears it.
                    BusySpinnerControlService.SetBusyMessage(BusyIndicatorMessageType.SeachNodeIdMessage);
                    BusySpinnerControlService.ShowCancelOnBusy = true;
                    BusySpinnerControlService.IsBusy = true;
                    _backgroundWorker.RunWorkerAsync(_sessionDisplayItem?.SearchNodeId);
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel.ExecuteRefreshCommand error: ", ex.Message, ex);
            }
        }

        /// <summary>
        /// method called to check if can execute method to search for a NodeId
        /// </summary>
        /// <param name="argument">Command argument</param>
        /// <returns>true if can search</returns>
        private bool CanExecuteSearchNodeIdCommand(object argument)
        {
            // Enabled whenever a session is assigned, even one that is not connected.
            return _sessionDisplayItem != null;
        }

        /// <summary>
        /// Get the command monitor all item's children
        /// </summary>
        public DelegateCommand<object> MonitorAllChildrenCommand
        {
            get
            {
                if (_monitorAllChildrenCommand == null)
                {
                    _monitorAllChildrenCommand = new DelegateCommand<object>(ExecuteMonitorAllChildrenCommand, CanExecuteMonitorAllChildrenCommand);
                }
                return _monitorAllChildrenCommand;
            }
        }

        /// <summary>
        /// method to monitor all item's children
        /// </summary>
        /// <param name="argument">Command argument</param>
        private void ExecuteMonitorAllChildrenCommand(object argument)
        {
            try
            {
                // SelectedItem is captured into the argument here, on the UI thread, so changing
                // the selection later does not change what the worker processes.
                _backgroundWorker = new BackgroundWorker();
                _backgroundWorker.DoWork += BackgroundWorker_ExecuteMonitorAllChildrenDoWork;
                _backgroundWorker.RunWorkerCompleted += BackgroundWorker_ExecuteMonitorAllChildrenDoWorkCompleted;
                _backgroundWorker.WorkerSupportsCancellation = true;
                CreateMonitoredItemsArgument command = new CreateMonitoredItemsArgument(SelectedItem);
                BusySpinnerControlService.SetBusyMessage(BusyIndicatorMessageType.MonitorChildrenMessage);
                BusySpinnerControlService.ShowCancelOnBusy = true;
                BusySpinnerControlService.IsBusy = true;
                _backgroundWorker.RunWorkerAsync(command);
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel.ExecuteMonitorAllChildrenCommand error: ", ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs on the worker thread. It builds the path of NodeIds from RootFolder down to the
        /// requested node by following the first inverse hierarchical reference of each node
        /// upward. For example, for node V under P, P under the Objects folder and Objects under
        /// RootFolder, the list grows [V] → [P, V] → [Objects, P, V] → [Root, Objects, P, V].
        /// </summary>
        private void BackgroundWorker_ExecuteSearchNodeIdCommandDoWork(object sender, DoWorkEventArgs e)
        {
            NodeId nodeId = NodeId.Null;

            try
            {
                // NodeId.Parse throws on text that is not a valid NodeId. The catch below then
                // sets the result to null, so the completion handler selects nothing.
                nodeId = NodeId.Parse(e.Argument as string);

                ReadValueId readValueId = new ReadValueId()
                {
                    NodeId = nodeId,
                    AttributeId = Attributes.BrowseName
                };


                // The BrowseName read only checks that the node exists; a bad status is logged,
                // but the upward walk still runs.
                DataValueEx result = SessionDisplayItem.Session.Read(readValueId);

                if (!StatusCode.IsGood(result.StatusCode))
                {
                    ApplicationManagement.Log(TraceMasks.Error, null, string.Format("Search NodeId error: {0}", result.StatusCode));
                }
                //add result to list
                List<NodeId> resultNodeIds = new List<NodeId>() { nodeId };
                // Each step asks the server for the node's inverse hierarchical references and
                // takes the first as the parent. A node with several parents therefore yields a
                // single path, chosen by the order the server returns.
                while (nodeId != ObjectIds.RootFolder)
                {
                    ReferenceDescriptionEx referenceDescription = null;
                    var parents = SessionDisplayItem.Session.Browse(nodeId, new BrowseDescriptionEx() { BrowseDirection = BrowseDirection.Inverse, ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences });
                    // A node with no parent ends the walk early, leaving a path whose first entry
                    // is not RootFolder.
                    if (parents == null || parents.Count < 1)
                    {
                        break;
                    }
                    referenceDescription = parents[0];
                    // The parent's ExpandedNodeId is resolved to a local NodeId through the
                    // session's namespace table, so it can be compared with RootFolder and browsed
                    // in the next step.
                    nodeId = ExpandedNodeId.ToNodeId(referenceDescription.NodeId, SessionDisplayItem.Session.CoreSession.NamespaceUris);
                    resultNodeIds.Insert(0, nodeId);
                    // Cancellation is polled once per level. The partial path is still assigned to
                    // e.Result, but the run completes as cancelled and the completion handler
                    // returns before reading it.
                    if (_backgroundWorker.CancellationPending)
                    {
                        BusySpinnerControlService.IsBusy = false;
                        e.Cancel = true;
                        break;
                    }
                }
                e.Result = resultNodeIds;
            }
            catch (Exception ex)
            {
                e.Result = null;
                ApplicationManagement.Log(TraceMasks.Error, "Search NodeId error: ", nodeId + " " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread. It descends the already built tree along the path found by the
        /// worker, loading children as it goes, and selects the deepest match.
        /// </summary>
        private void BackgroundWorker_ExecuteSearchNodeIdCommandDoWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                ApplicationManagement.Log(TraceMasks.Browsing, "Search NodeId: ", "Operation was canceled.");
                BusySpinnerControlService.IsBusy = false;
                return;
            }
            try
            {
                // The spinner stays up while the tree is descended but loses its cancel button,
                // because this part runs on the UI thread and does not poll cancellation.
                BusySpinnerControlService.SetBusyMessage(BusyIndicatorMessageType.SeachNodeIdMessage);
                BusySpinnerControlService.ShowCancelOnBusy = false;

                List<NodeId> resultNodeIds = e.Result as List<NodeId>;

                if (resultNodeIds != null)
                {
                    // Matching starts at the first root item and skips resultNodeIds[0], which is
                    // expected to be RootFolder. For example, with [Root, Objects, P, V] the loop
                    // moves Root→Objects→P→V for i = 1, 2, 3.
                    ReferenceDescriptionDisplayItem displayItem = Nodes[0];

                    for (int i = 1; i < resultNodeIds.Count; i++)
                    {
                        bool found = false;
                        // Children are loaded synchronously at each level, so the search can pass
                        // through nodes that were never expanded. Which children appear depends on
                        // the session's current browse options.
                        displayItem.LoadChildrenSynchronously();
                        foreach (ReferenceDescriptionDisplayItem node in displayItem.Children)
                        {
                            if (node.ReferenceDescription.NodeId == resultNodeIds[i])
                            {
                                found = true;
                                displayItem = node;
                                break;
                            }
                        }
                        // The first level without a match stops the whole descent, so nothing is
                        // selected; the finally block still clears the spinner.
                        if (!found)
                        {
                           ApplicationManagement.Log(TraceMasks.Error, null, "Search NodeId error: Cannot locate node. Please check if the current Browse Options include Hierarchical References.");
                            return;
                        }
                    }
                    // Only the deepest matched item is selected; the items above it are loaded but
                    // not selected.
                    displayItem.IsSelected = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "Search NodeId error: ", ex.Message, ex);
            }
            finally
            {
                BusySpinnerControlService.IsBusy = false;
            }
        }

        /// <summary>
        /// Runs on the worker thread and creates monitored items on the current subscription for
        /// Variable nodes beneath the argument item. Without reference display it reads
        /// BrowseResult directly. With reference display, a reference-type item is scanned through
        /// its Children, and any other item through BrowseResult, where reference-type entries are
        /// opened one level into their Children. Every cancellation path deletes the items created
        /// so far, so a cancelled run leaves none behind.
        /// </summary>
        private void BackgroundWorker_ExecuteMonitorAllChildrenDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                bool loadBrowseResult = false;
                IList<MonitoredItemDisplayItem> monitoredItems = new List<MonitoredItemDisplayItem>();
                ReferenceDescriptionDisplayItem refDescription = (e.Argument as CreateMonitoredItemsArgument).ReferenceDescription;

                // A null item ends the work at once with no result and no cancellation.
                if (refDescription == null)
                {
                    return;
                }

                // Remembered so the item can be collapsed again at the end if this operation is
                // what expanded it to get its browse result.
                if (refDescription.BrowseResult == null)
                {
                    loadBrowseResult = true;
                }

                // Without reference display, BrowseResult holds the node's children directly.
                if (!ShowReferencesActive)
                {
                    // Waits until the item's browse finishes or 10 seconds pass; false means
                    // cancellation was requested during the wait.
                    if (!BrowseForMonitorChildren(refDescription))
                    {
                        e.Cancel = true;
                        return;
                    }

                    // BrowseResult may still be null after a timeout. Then nothing is created and
                    // the run completes with an empty list.
                    if (refDescription.BrowseResult != null)
                    {
                        BusySpinnerControlService.SetBusyMessage(BusyIndicatorMessageType.CreateMonitoredItemsMessage);

                        SubscriptionDisplayItem displayItem = ProjectStructure.GetCurrentSubscription();

                        // An empty subscription that is not disconnected is disconnected for the
                        // bulk add, and its state is saved so the completion handler can reconnect
                        // it. A subscription that already has items stays as it is. Only this
                        // branch disconnects; the other branches add to the subscription in
                        // whatever state it is in.
                        if (displayItem.ChildrenItems.Count == 0 && displayItem.Subscription.CurrentState != State.Disconnected)
                        {
                            m_lastSubscriptionState = displayItem.Subscription.CurrentState;
                            displayItem.Disconnect(true);
                        }

                        foreach (ReferenceDescriptionDisplayItem refItem in refDescription.BrowseResult)
                        {
                            // Only Variable nodes become monitored items; nodes of every other
                            // class are skipped.
                            if (refItem.NodeClass == NodeClass.Variable)
                            {
                                MonitoredItemDisplayItem monitoredItem = ProjectStructure.CreateMonitoredItem(displayItem, refItem.GetAliasName(), refItem.ReferenceDescription.NodeId, refItem.ReferenceDescription.NodeClass, false);
                                monitoredItems.Add(monitoredItem);
                            }

                            // Cancellation is checked after each entry, so at most one more item
                            // is created after the request.
                            if (_backgroundWorker.CancellationPending)
                            {
                                BusySpinnerControlService.IsBusy = false;
                                e.Cancel = true;
                                break;
                            }
                        }
                        // Items created before the cancellation are deleted, so a cancelled run
                        // adds nothing.
                        if (e.Cancel)
                        {
                            ProjectStructure.DeleteMonitoredItems(monitoredItems);
                            return;
                        }
                    }
                }
                else
                {
                    // With reference display on, a reference-type item already holds its target
                    // nodes as Children, so no browse is needed.
                    if (refDescription.IsAReferenceTypeDisplayItem)
                    {
                        BusySpinnerControlService.SetBusyMessage(BusyIndicatorMessageType.CreateMonitoredItemsMessage);
                        foreach (ReferenceDescriptionDisplayItem child in refDescription.Children)
                        {
                            if (child.NodeClass == NodeClass.Variable)
                            {
                                MonitoredItemDisplayItem monitoredItem = ProjectStructure.CreateMonitoredItem(ProjectStructure.GetCurrentSubscription(), child.GetAliasName(), child.ReferenceDescription.NodeId, child.ReferenceDescription.NodeClass, false);
                                monitoredItems.Add(monitoredItem);
                            }

                            if (_backgroundWorker.CancellationPending)
                            {
                                BusySpinnerControlService.IsBusy = false;
                                e.Cancel = true;
                                break;
                            }
                        }

                        if (e.Cancel)
                        {
                            ProjectStructure.DeleteMonitoredItems(monitoredItems);
                            return;
                        }
                    }
                    else
                    {
                        // Otherwise the node is browsed. Its BrowseResult can mix reference-type
                        // entries, which group target nodes in their Children, with plain nodes,
                        // and both kinds are scanned one level deep.
                        if (!BrowseForMonitorChildren(refDescription))
                        {
                            e.Cancel = true;
                            return;
                        }
                        if (refDescription.BrowseResult != null)
                        {
                            BusySpinnerControlService.SetBusyMessage(BusyIndicatorMessageType.CreateMonitoredItemsMessage);
                            foreach (ReferenceDescriptionDisplayItem item in refDescription.BrowseResult)
                            {
                                if (item.IsAReferenceTypeDisplayItem)
                                {
                                    foreach (ReferenceDescriptionDisplayItem child in item.Children)
                                    {
                                        if (child.NodeClass == NodeClass.Variable)
                                        {
                                            MonitoredItemDisplayItem monitoredItem = ProjectStructure.CreateMonitoredItem(ProjectStructure.GetCurrentSubscription(), child.GetAliasName(), child.ReferenceDescription.NodeId, child.ReferenceDescription.NodeClass, false);
                                            monitoredItems.Add(monitoredItem);
                                        }

                                        // This inner check ends only the scan of one group's
                                        // children. The e.Cancel test after the group then deletes
                                        // everything and returns.
                                        if (_backgroundWorker.CancellationPending)
                                        {
                                            BusySpinnerControlService.IsBusy = false;
                                            e.Cancel = true;
                                            break;
                                        }
                                    }
                                    if (e.Cancel)
                                    {
                                        ProjectStructure.DeleteMonitoredItems(monitoredItems);
                                        return;
                                    }
                                }
                                else
                                {
                                    if (item.NodeClass == NodeClass.Variable)
                                    {
                                        MonitoredItemDisplayItem monitoredItem = ProjectStructure.CreateMonitoredItem(ProjectStructure.GetCurrentSubscription(), item.GetAliasName(), item.ReferenceDescription.NodeId, item.ReferenceDescription.NodeClass, false);
                                        monitoredItems.Add(monitoredItem);
                                    }
                                }

                                // After a plain entry, or after a group that finished without
                                // cancellation, the outer loop polls again.
                                if (_backgroundWorker.CancellationPending)
                                {
                                    BusySpinnerControlService.IsBusy = false;
                                    e.Cancel = true;
                                    break;
                                }
                            }

                            if (e.Cancel)
                            {
                                ProjectStructure.DeleteMonitoredItems(monitoredItems);
                                return;
                            }
                        }
                    }
                }

                //readdatatype
                if (monitoredItems.Count > 0)
                {
                    // Only items whose OwnMonitoredItem is not Disconnected get their data type
                    // read from the server; the others are skipped.
                    List<ClientMonitoredItem> moItems = new List<ClientMonitoredItem>(monitoredItems.Count);
                    foreach (var item in monitoredItems)
                    {
                        if (item.OwnMonitoredItem.CurrentState != State.Disconnected)
                        {
                            moItems.Add(item.OwnMonitoredItem);
                            // Cancellation here also deletes every item created in this run,
                            // including those already collected for the read.
                            if (_backgroundWorker.CancellationPending)
                            {
                                BusySpinnerControlService.IsBusy = false;
                                e.Cancel = true;
                                break;
                            }
                        }
                    }
                    if (e.Cancel)
                    {
                        ProjectStructure.DeleteMonitoredItems(monitoredItems);
                        return;
                    }
                    // Each read has its own try, so one failing item logs an error and the rest
                    // are still read. These reads do not poll cancellation.
                    foreach (ClientMonitoredItem monitoredItem in moItems)
                    {
                        try
                        {
                            monitoredItem.ReadDatatype();
                        }
                        catch (Exception ex)
                        {
                            ApplicationManagement.Log(TraceMasks.Error, "monitoredItem.ReadDatatype() error: ", ex.Message, ex);
                        }
                    }
                }
                // The item is collapsed only if it had no browse result at the start, so an item
                // the user had already expanded stays open.
                if (loadBrowseResult)
                {
                    refDescription.IsExpanded = false;
                }
                // The list, possibly empty, goes to the completion handler. After an exception the
                // result is null instead, so no items are added to the UI, but the subscription
                // state is still restored.
                e.Result = monitoredItems;
            }
            catch (Exception ex)
            {
                e.Result = null;
                ApplicationManagement.Log(TraceMasks.Error, "MonitorAllChildren error: ", ex.Message, ex);
            }
        }

        /// <summary>
        /// Called on the worker thread. If the item has no browse result, expansion is posted to
        /// the UI dispatcher to start a browse, and BrowseInProgress is set here because
        /// BeginInvoke returns before that browse starts, which would otherwise let the wait end at
        /// once. The method then polls every 100 ms until BrowseInProgress clears or 10 seconds
        /// pass. It returns false only when cancellation is requested; a timeout returns true, and
        /// BrowseResult may still be null.
        /// </summary>
        private bool BrowseForMonitorChildren(ReferenceDescriptionDisplayItem refDescription)
        {
            if (refDescription.BrowseResult == null)
            {
                BusySpinnerControlService.SetBusyMessage(BusyIndicatorMessageType.LoadBrowseResultMessage);
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate ()
                {
                    refDescription.IsExpanded = true;
                }));
                refDescription.BrowseInProgress = true;
            }

            // With the 10 second limit and sleeps of 100 ms, the loop polls about 100 times before
            // it gives up.
            TimeSpan timeout = TimeSpan.FromSeconds(10);

            Stopwatch stopwatch = Stopwatch.StartNew();
            // For an item that already has a browse result and no browse running, the loop body
            // never runs and the method returns true at once.
            while (stopwatch.Elapsed < timeout && refDescription.BrowseInProgress)
            {
                if (_backgroundWorker.CancellationPending)
                {
                    BusySpinnerControlService.IsBusy = false;
                    return false;
                }
                Thread.Sleep(100);
            }
            return true;
        }

        private void BackgroundWorker_ExecuteMonitorAllChildrenDoWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled run adds no items; the saved subscription state is restored either way.
            if (e.Cancelled)
            {
                ApplicationManagement.Log(TraceMasks.Information, "MonitorAllChildrenCommand error: ", "Monitor all children operation was canceled.");
            }

            try
            {
                // Only a completed run updates the UI structures; on cancellation the worker has
                // already deleted its items.
                if (!e.Cancelled)
                {
                    // The spinner switches to the UI-update message and loses its cancel button,
                    // because this part runs on the UI thread and cannot be cancelled.
                    BusySpinnerControlService.SetBusyMessage(BusyIndicatorMessageType.UpdateUIMessage);
                    BusySpinnerControlService.ShowCancelOnBusy = false;

                    var monitoredItems = e.Result as List<MonitoredItemDisplayItem>;
                    if (monitoredItems != null)
                    {
                        ProjectStructure.AddMonitoredItemsToUIStructures(monitoredItems);
                        // Invoking an empty delegate at ContextIdle priority from the UI thread
                        // blocks until the dispatcher has processed the higher-priority work
                        // queued by adding the items, such as layout and rendering, and only then
                        // is the completion logged.
                        Application.Current.Dispatcher.Invoke(new Action(delegate ()
                       {
                       }), System.Windows.Threading.DispatcherPriority.ContextIdle);

                        ApplicationManagement.Log(TraceMasks.Information, "MonitorAllChildrenCommand", String.Format("Adding of {0} monitored items completed", monitoredItems.Count));
                    }
                }
                SubscriptionDisplayItem displayItem = ProjectStructure.GetCurrentSubscription();
                // Reconnects only a subscription the worker disconnected: a saved Connected state
                // reconnects with the second flag false, Operational with it true. Any other saved
                // value, including the reset value, leaves the subscription as it is.
                switch (m_lastSubscriptionState)
                {
                    case State.Connected:
                        displayItem.Connect(true, false);
                        break;
                    case State.Operational:
                        displayItem.Connect(true, true);
                        break;
                }
                // Reset so the next run restores nothing unless it disconnects the subscription
                // again.
                m_lastSubscriptionState = State.Disconnected;

            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "MonitorAllChildrenCommand error: ", ex.Message, ex);
            }
            finally
            {
                // The spinner is cleared in every outcome, including exceptions in the UI update
                // or the reconnect.
                BusySpinnerControlService.IsBusy = false;
            }
        }

        /// <summary>
        /// method called to check if can execute method to monitor all children
        /// </summary>
        /// <param name="argument">Command argument</param>
        /// <returns>true if can create method items</returns>
        private bool CanExecuteMonitorAllChildrenCommand(object argument)
        {
            // Disabled when nothing is selected and for Method nodes. Reference-type items are
            // allowed, and the worker handles them through their Children.
            return SelectedItem != null && SelectedItem.NodeClass != NodeClass.Method;
        }

        /// <summary>
        /// Get the command to config Browse Options
        /// </summary>
        public DelegateCommand<object> BrowseOptionsCommand
        {
            get
            {
                if (_browseOptionsCommand == null)
                {
                    _browseOptionsCommand = new DelegateCommand<object>(ExecuteBrowseOptionsCommand, CanExecuteBrowseOptionsCommand);
                }
                return _browseOptionsCommand;
            }
        }

        /// <summary>
        /// method to set config browse
        /// </summary>
        /// <param name="argument">Command argument</param>
        private void ExecuteBrowseOptionsCommand(object argument)
        {
            // The dialog starts from the selected session's current browse description. It is
            // stored in _viewBrowseOptions before it is shown, so the close handler can check
            // WasCancelled and run a refresh that applies the new options to the selection.
            try
            {
                IView<IBrowseOptionsViewModel> browseOptionsView = new BrowseOptionsView();
                var viewmodel = (browseOptionsView.ViewModel as BrowseOptionsViewModel);
                viewmodel.Session = SessionDisplayItem.Session;
                viewmodel.BrowseOptionDisplayItem.Initialize(SessionDisplayItem.Session, SessionDisplayItem.Session.BrowseDescription);

                browseOptionsView.ViewModel.CloseViewRequested += ViewModel_CloseViewRequested;
                Window window = browseOptionsView as Window;
                if (browseOptionsView != null)
                {
                    _viewBrowseOptions = browseOptionsView;
                    browseOptionsView.ViewModel.BeginEdit();
                    window.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel.ExecuteBrowseOptionsCommand error: ", ex.Message, ex);
            }
        }

        /// <summary>
        /// method called to check if can execute method to config browse options
        /// </summary>
        /// <param name="argument">Command argument</param>
        /// <returns>true if can config browse options</returns>
        private bool CanExecuteBrowseOptionsCommand(object argument)
        {
            // Needs a loaded tree and a selected node that is not a reference-type item, the same
            // rule as RefreshCommand, since accepting the options refreshes the selection.
            return (Nodes != null) && (Nodes.Count > 0) && (SelectedItem != null) && !SelectedItem.IsAReferenceTypeDisplayItem;
        }

        public DelegateCommand<object> ShowReferencesCommand
        {
            get
            {
                if (_showReferencesCommand == null)
                {
                    _showReferencesCommand = new DelegateCommand<object>(ExecuteShowReferencesCommand, CanExecuteShowReferencesCommand);
                }
                return _showReferencesCommand;
            }
        }

        /// <summary>
        /// method to show references
        /// </summary>
        /// <param name="argument">Command argument</param>
        private void ExecuteShowReferencesCommand(object argument)
        {
            // Rebuilds the tree from scratch. A new root item for RootFolder replaces the
            // session's BrowseNodes and takes the selected session's ShowReferencesActive flag, so
            // the new tree follows the current setting.
            if (Nodes != null && Nodes.Count > 0)
            {
                IList<ReferenceDescriptionDisplayItem> nodes = new List<ReferenceDescriptionDisplayItem>();
                ReferenceDescription refDescription = new ReferenceDescription();
                refDescription.NodeId = new ExpandedNodeId(ObjectIds.RootFolder);
                refDescription.DisplayName = new LocalizedText("Root");
                refDescription.BrowseName = new QualifiedName("Root");
                refDescription.NodeClass = NodeClass.Object;
                refDescription.IsForward = true;
                ReferenceDescriptionDisplayItem newItem = new ReferenceDescriptionDisplayItem(null, new ReferenceDescriptionEx(refDescription), SessionDisplayItem, true);
                newItem.ShowReferences = ProjectStructure.SelectedSession.ShowReferencesActive;
                nodes.Add(newItem);
                SessionDisplayItem.BrowseNodes = new ObservableCollection<ReferenceDescriptionDisplayItem>(nodes);
                // The root is expanded and selected before Nodes is raised, so the view rebinds to
                // a root that is already open and selected.
                newItem.IsExpanded = true;
                newItem.IsSelected = true;
                OnPropertyChanged(nameof(Nodes));
            }
        }

        /// <summary>
        /// method called to check if can execute method ShowReferencesCommand
        /// </summary>
        /// <param name="argument">Command argument</param>
        /// <returns>true if can show references</returns>
        private bool CanExecuteShowReferencesCommand(object argument)
        {
            // Unlike the refresh and options commands, this one also allows reference-type items.
            return (Nodes != null) && (Nodes.Count > 0) && (SelectedItem != null);
        }

        /// <summary>
        /// Get the command to cancel browse
        /// </summary>
        public DelegateCommand<object> CancelBrowseCommand
        {
            get
            {
                if (_cancelBrowseCommand == null)
                {
                    _cancelBrowseCommand = new DelegateCommand<object>(ExecuteCancelBrowseCommand, CanExecuteCancelBrowseCommand);
                }
                return _cancelBrowseCommand;
            }
        }

        /// <summary>
        /// method to request browse cancellation
        /// </summary>
        /// <param name="argument">Command argument</param>
        private void ExecuteCancelBrowseCommand(object argument)
        {
            try
            {
                // Only a flag is set. The running browse stops the next time the session raises
                // MoreBrowseReferences; if none follows, the flag stays set and cancels the next
                // browse that raises the event.
                _cancelBrowseRequested = true;
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel", ex.Message, ex);
            }
        }

        /// <summary>
        /// method called to check if can execute method CancelBrowseCommand
        /// </summary>
        /// <param name="argument">Command argument</param>
        /// <returns>true if can cancel browse</returns>
        private bool CanExecuteCancelBrowseCommand(object argument)
        {
            // Enabled only while the selected item reports a browse in progress;
            // SelectedItem_PropertyChanged re-evaluates it as that flag changes.
            return (SelectedItem != null) && SelectedItem.BrowseInProgress;
        }

        /// <summary>
        /// Activation clears _sessionChanged so later selections hook item changes again, pushes
        /// the current item back into the project structure's selection, and makes this window's
        /// title and selection the active ones in the shell.
        /// </summary>
        protected override void OnWindowActivated()
        {
            base.OnWindowActivated();
            _sessionChanged = false;
            if (SelectedItem != null)
            {
                SetPropertiesViewSource(SelectedItem);
            }


            ProjectStructure.ActiveWindowTitle = Title;
            if (SelectedItem != null)
            {
                ProjectStructure.SelectedItemActiveWindow = SelectedItem.BrowseName;
                // A properties view that is showing the session stays on it; in every other case
                // it switches to the browse item.
                if (ShellViewModel.PropertiesViewModel.ShowPropertiesVisible != ShowProperties.SessionSelected)
                {
                    ShellViewModel.PropertiesViewModel.ShowPropertiesVisible = ShowProperties.BrowseItemSelected;
                }
            }
            else
            {
                // With no selection, the properties view is set to show nothing.
                ProjectStructure.SelectedItemActiveWindow = string.Empty;
                ShellViewModel.PropertiesViewModel.ShowPropertiesVisible = ShowProperties.None;
            }

        }



        /// <summary>
        /// Get the command to open the Properties View
        /// </summary>
        public DelegateCommand<object> ShowPropertiesCommand
        {
            get
            {
                if (_showPropertiesCommand == null)
                {
                    _showPropertiesCommand = new DelegateCommand<object>(ExecuteShowPropertiesCommand, CanExecuteShowPropertiesCommand);
                }
                return _showPropertiesCommand;
            }
        }

        /// <summary>
        /// method to open Properties View
        /// </summary>
        /// <param name="argument">Command argument</param>
        private void ExecuteShowPropertiesCommand(object argument)
        {
            // The item is pushed into the project structure's selection before the properties view
            // is opened.
            SetPropertiesViewSource(SelectedItem);
            ShellViewModel.OpenPropertiesViewCommand.Execute(null);
        }

        /// <summary>
        /// method called to check if can execute method OpenPropertiesViewCommand
        /// </summary>
        /// <param name="argument">Command argument</param>
        /// <returns>true if can get properties view</returns>
        private bool CanExecuteShowPropertiesCommand(object argument)
        {
            // Enabled only while the properties view is closed; the selection plays no part.
            return !ShellViewModel.IsPropertiesViewOpen;
        }

        /// <inheritdoc cref="IDisplayViewModel.Toolbar" />
        public ConfigurationBrowseToolbar Toolbar
        {
            get
            {
                // Created on first access with this view model as its parent; a value assigned
                // through the setter is kept instead.
                if (_toolbar == null)
                {
                    _toolbar = new ConfigurationToolbar { Parent = this };
                }
                return _toolbar;
            }
            set { _toolbar = value; }
        }

        #endregion

        /// <inheritdoc cref="IConfigurationBrowseViewModel.SelectedNodeChanged" />
        public event Action<ReferenceDescriptionDisplayItem> SelectedNodeChanged;

        /// <inheritdoc cref="IConfigurationBrowseViewModel.RaiseSelectedItemChanged" />
        public void RaiseSelectedItemChanged(ReferenceDescriptionDisplayItem selectedItem)
        {
            // Listeners receive the item passed in, which need not be the current SelectedItem.
            if (SelectedNodeChanged != null)
            {
                SelectedNodeChanged.Invoke(selectedItem);
            }
        }

        /// <inheritdoc cref="IConfigurationBrowseViewModel.SessionConnected" />
        public bool SessionConnected
        {
            // Reads the project structure's selected session rather than _sessionDisplayItem, and
            // only the Operational state counts as connected.
            get
            {
                if (ProjectStructure.SelectedSession == null) return false;
                return (ProjectStructure.SelectedSession.Session.CurrentState == State.Operational);
            }
        }

        /// <inheritdoc cref="IConfigurationBrowseViewModel.SessionDisplayItem" />
        public SessionDisplayItem SessionDisplayItem
        {
            get { return _sessionDisplayItem; }
            protected set
            {
                // The old session's state and browse handlers are removed before the field is
                // replaced, so a discarded session can no longer trigger root browses here.
                if (_sessionDisplayItem != value)
                {
                    if (_sessionDisplayItem != null)
                    {
                        _sessionDisplayItem.Session.StateChanged -= Session_StateChanged;
                        _sessionDisplayItem.Session.MoreBrowseReferences -= Session_MoreBrowseReferences;
                    }
                    _sessionDisplayItem = value;
                    // Handlers are attached and SessionConnected is raised only when the new item
                    // has a Session.
                    if (_sessionDisplayItem != null && _sessionDisplayItem.Session != null)
                    {
                        _sessionDisplayItem.Session.StateChanged += Session_StateChanged;
                        _sessionDisplayItem.Session.MoreBrowseReferences += Session_MoreBrowseReferences;
                        UpdateSessionStateBrowseView();
                    }
                    // Nodes is raised because it reads the project structure's selected session,
                    // and the three commands that depend on the session or the tree are
                    // re-evaluated.
                    _sessionChanged = true;
                    OnPropertyChanged(nameof(Nodes));
                    ShowReferencesCommand.RaiseCanExecuteChanged();
                    BrowseOptionsCommand.RaiseCanExecuteChanged();
                    SearchNodeIdCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Each time the session becomes Operational, the root is browsed again so the tree matches
        /// the server; every state change also re-raises SessionConnected. The handler is attached
        /// only while _sessionDisplayItem is set.
        /// </summary>
        private void Session_StateChanged(object sender, EventArgs e)
        {
            if (_sessionDisplayItem.Session.CurrentState == State.Operational)
            {
                SessionDisplayItem.BrowseRoot();
            }

            UpdateSessionStateBrowseView();
        }

        /// <summary>
        /// determines if the show references was selected for the current session
        /// </summary>
        private bool ShowReferencesActive
        {
            // Returns false when no session is selected, which sends the monitor-children worker
            // down the plain BrowseResult path.
            get
            {
                if (ProjectStructure.SelectedSession == null)
                    return false;
                else
                    return ProjectStructure.SelectedSession.ShowReferencesActive;
            }
        }

        /// <inheritdoc cref="IConfigurationBrowseViewModel.Nodes" />
        public virtual ObservableCollection<Calrito.Opc.Client.Model.Project.ReferenceDescriptionDisplayItem> Nodes
        {
            // Always the selected session's BrowseNodes, so replacing that collection, as
            // ShowReferencesCommand does, needs a Nodes notification to rebind the tree. It is
            // null with no selected session, which the command guards check for.
            get
            {
                if (ProjectStructure.SelectedSession == null) return null;
                return ProjectStructure.SelectedSession.BrowseNodes;
            }
        }

        /// <inheritdoc cref="IConfigurationBrowseViewModel.SelectedItem" />
        public ReferenceDescriptionDisplayItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {

                    // Hooking and unhooking are both skipped while _sessionChanged is set.
                    if (_selectedItem != null && !_sessionChanged)
                    {
                        _selectedItem.PropertyChanged -= SelectedItem_PropertyChanged;
                    }

                    _selectedItem = value;

                    if (_selectedItem != null && !_sessionChanged)
                    {
                        _selectedItem.PropertyChanged += SelectedItem_PropertyChanged;
                        ProjectStructure.ActiveWindowTitle = Title;
                        ProjectStructure.SelectedItemActiveWindow = SelectedItem.BrowseName;
                    }

                    // The selection is pushed to the project structure unless a session change is
                    // pending and another window is active; in that case the first non-null
                    // selection only clears the pending flag. For example, after a session switch
                    // made while another window is active, the next selection here leaves the
                    // properties view alone, and the one after it updates it.
                    if (!_sessionChanged || ProjectStructure.ActiveWindowTitle == Title)
                    {
                        SetPropertiesViewSource(_selectedItem);
                    }
                    else if (_selectedItem != null)
                    {
                        _sessionChanged = false;
                    }

                    // SearchNodeIdCommand is left out because it depends only on the session.
                    ShowPropertiesCommand.RaiseCanExecuteChanged();
                    RefreshCommand.RaiseCanExecuteChanged();
                    BrowseOptionsCommand.RaiseCanExecuteChanged();
                    CancelBrowseCommand.RaiseCanExecuteChanged();
                    ShowReferencesCommand.RaiseCanExecuteChanged();
                    MonitorAllChildrenCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <inheritdoc cref="IConfigurationBrowseViewModel.CreateMonitorItem" />
        public void CreateMonitorItem()
        {
            // Creates one item for the current selection, chosen by node class. An Object becomes
            // an event item if it has an event notifier and a monitored item otherwise, a Method
            // becomes a method item tied to its owning object, and any other node becomes a
            // monitored item. Reference-type items and items without a DisplayName skip the Object
            // branch and take the Method or monitored-item path.
            var itemToAdd = SelectedItem;
            // Nothing is done with no selection or when the selected item has IsProcessing set.
            if (itemToAdd == null || itemToAdd.IsProcessing) return;
            if (!itemToAdd.IsAReferenceTypeDisplayItem && itemToAdd.ReferenceDescription != null && itemToAdd.ReferenceDescription.DisplayName != null)
            {
                // Without a selected session, the item's own session is selected in the project
                // structure first.
                if (ProjectStructure.SelectedSession == null)
                {
                    ProjectStructure.Select(this, itemToAdd.SessionDisplayItem);
                }

                if (itemToAdd.NodeClass == NodeClass.Object)
                {
                    // A placeholder item is added at once. It is later passed to the creation call
                    // or, if the node read fails, deleted and removed from the tree.
                    var dummyItem = ProjectStructure.AddDummyMonitorItem(ProjectStructure.GetCurrentSubscription(), itemToAdd.NodeClass);
                    // HasEventNotifier is stored on the item. The node is read from the server on
                    // a background worker only while the value is unknown; later calls use the
                    // stored value directly.
                    if (!itemToAdd.HasEventNotifier.HasValue)
                    {
                        BackgroundWorker backgroundWorker = new BackgroundWorker();
                        backgroundWorker.DoWork += (sender, e) =>
                        {
                            // The NodeId is rebuilt from the expanded id's identifier and
                            // namespace index only. If the node read is not an ObjectNodeEx, the
                            // as-cast yields null and the access throws, which the completion
                            // handler treats like any other error.
                            var nodeToCheck = ProjectStructure.SelectedSession.Session.ReadNode(new NodeId(itemToAdd.ReferenceDescription.NodeId.Identifier, itemToAdd.ReferenceDescription.NodeId.NamespaceIndex));
                            itemToAdd.HasEventNotifier = (nodeToCheck as ObjectNodeEx).HasEventNotifier;
                        };
                        backgroundWorker.RunWorkerCompleted += (sender, e) =>
                        {
                            if (e.Error != null)
                            {
                                //session must be disconnected or stoped => log error and remove dummy item
                                ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel", e.Error.Message, e.Error);
                                ProjectStructure.DeleteMonitoredItems(new List<BaseMonitoredItemDisplayItem>() { dummyItem });
                                ProjectStructure.RemoveMonitoredItemFromTreeStructure(dummyItem);
                                return;
                            }
                            // Runs on the UI thread after a successful read, when HasEventNotifier
                            // has been set.
                            CreateItemByNotifier(itemToAdd, dummyItem);
                        };
                        backgroundWorker.RunWorkerAsync();
                    }
                    else
                    {
                        CreateItemByNotifier(itemToAdd, dummyItem);
                    }
                    return;
                }
            }

            if (itemToAdd.NodeClass == NodeClass.Method)
            {
                // A method's owner is its parent in the tree; when that parent is a reference-type
                // item, the owner is one level higher. For example, Object → HasComponent → Method
                // resolves to Object.
                var parentRefDisplayItem = (ReferenceDescriptionDisplayItem)itemToAdd.Parent;
                if ((parentRefDisplayItem != null) && parentRefDisplayItem.IsAReferenceTypeDisplayItem)
                {
                    parentRefDisplayItem = (ReferenceDescriptionDisplayItem)parentRefDisplayItem.Parent;
                }
                if (parentRefDisplayItem != null)
                {
                    // Only Object or ObjectType owners are accepted; any other owner class is
                    // logged and nothing is created. With no owner at all, nothing is created and
                    // nothing is logged.
                    if ((parentRefDisplayItem.NodeClass == NodeClass.Object)
                        || (parentRefDisplayItem.NodeClass == NodeClass.ObjectType))
                    {
                        try
                        {
                            // Both ids keep only the identifier and namespace index of the
                            // expanded ids, as in the notifier read.
                            NodeId objectId = new NodeId(parentRefDisplayItem.ReferenceDescription.NodeId.Identifier,
                                parentRefDisplayItem.ReferenceDescription.NodeId.NamespaceIndex);
                            NodeId methodId = new NodeId(itemToAdd.ReferenceDescription.NodeId.Identifier,
                                itemToAdd.ReferenceDescription.NodeId.NamespaceIndex);
                            ProjectStructure.CreateMethod(ProjectStructure.GetCurrentSubscription(), itemToAdd.GetAliasName(), objectId, methodId);
                        }
                        catch (Exception ex)
                        {
                            ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel", "Unexpected error creating method item: " + ex.Message, ex);
                        }
                    }
                    else
                    {
                        ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel", "Cannot get the method's Object Id");
                    }
                }
            }
            else
            {
                ProjectStructure.CreateProcessingMonitoredItem(ProjectStructure.GetCurrentSubscription(), itemToAdd, null);
            }
        }

        /// <summary>
        /// Runs on the UI thread and requires HasEventNotifier to have a value. An object with a
        /// notifier gets an event item, and the events log view is opened first if it is closed;
        /// any other object gets a monitored item. Both use the placeholder.
        /// </summary>
        private void CreateItemByNotifier(ReferenceDescriptionDisplayItem itemToAdd, MonitoredItemDisplayItem dummyItem)
        {
            try
            {
                if (itemToAdd.HasEventNotifier.Value == true)
                {
                    if (!ShellViewModel.IsEventsViewOpen)
                    {
                        ShellViewModel.OpenEventsLogViewCommand.Execute(null);
                    }
                    ProjectStructure.CreateProcessingEventItem(ProjectStructure.GetCurrentSubscription(), itemToAdd.GetAliasName(), itemToAdd.ReferenceDescription.NodeId, dummyItem);
                }
                else
                {
                    ProjectStructure.CreateProcessingMonitoredItem(ProjectStructure.GetCurrentSubscription(), itemToAdd, dummyItem);
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.Error, "ConfigurationBrowseViewModel", "Unexpected error creating item: " + ex.Message, ex);
            }
        }


        private void SetPropertiesViewSource(ReferenceDescriptionDisplayItem selectedItem)
        {
            // Does nothing while the selected session is not Operational, so selections made while
            // disconnected leave the project structure's selection unchanged.
            if (!SessionConnected)
            {
                return;
            }

            if (selectedItem != null)
            {
                ProjectStructure.Select(this, selectedItem);
            }
        }

        /// <summary>
        /// Handles close requests from both the search and options dialogs. It reads only
        /// _viewBrowseOptions, so after an accepted options dialog every later close of either
        /// dialog runs a refresh.
        /// </summary>
        private void ViewModel_CloseViewRequested(object sender, EventArgs e)
        {
            if ((_viewBrowseOptions != null) && (_viewBrowseOptions.ViewModel is BrowseOptionsViewModel) &&
                !((_viewBrowseOptions.ViewModel as BrowseOptionsViewModel).WasCancelled))
            {
                RefreshCommand.Execute(null);
            }
        }

        private void SelectedItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the selected item, such as BrowseInProgress, re-evaluates the
            // commands that read that item.
            ShowPropertiesCommand.RaiseCanExecuteChanged();
            RefreshCommand.RaiseCanExecuteChanged();
            ShowReferencesCommand.RaiseCanExecuteChanged();
            CancelBrowseCommand.RaiseCanExecuteChanged();
            MonitorAllChildrenCommand.RaiseCanExecuteChanged();
        }


        private void Session_MoreBrowseReferences(object sender, BrowserEventArgs e)
        {
            // Raised by the session while a browse continues. A pending cancel request stops that
            // browse and is cleared, so following browses run normally.
            if (_cancelBrowseRequested)
            {
                e.Cancel = true;
                _cancelBrowseRequested = false;
            }
        }

    }
}
