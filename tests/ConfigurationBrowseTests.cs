/*
 * Drives the address-space browse view models against one in-process server shared by the test
 * class. A synchronization context runs posted callbacks on pool threads and counts running
 * operations, so each test can wait until background browses end. The constructor builds the shell
 * through the bootstrapper and registers the browse and events log view models as container
 * singletons. Each test connects a session, opens tree nodes by setting IsExpanded, and asserts on
 * BrowseResult, selection, subscriptions or the picker's result. Private members of
 * ConfigurationBrowseViewModel are reached by reflection, and each test ends by deleting its
 * session from the project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Calrito.Opc.Client.ConfigurationBrowse;
using Calrito.Opc.Client.ControlLibrary.TreeViewLoadOnDemand;
using Calrito.Opc.Client.ConfigurationBrowse.BrowseOptions;
using Calrito.Opc.Client.EventsLog;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Client;
using Opc.Ua;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>
    /// Runs what background workers hand back to the UI thread, and counts the workers still running; a step
    /// there that reaches WPF (the dispatcher that moves a browse node's loaded children into its Children,
    /// the endpoint browse's MessageBox) does not load here and is left out.
    /// </summary>
    public class WithoutDispatcher : SynchronizationContext
    {
        /// <summary>
        /// Operations not yet finished: OperationStarted adds one, and each posted callback takes
        /// one off in its finally block. Idle reads true only at zero.
        /// </summary>
        private int m_running;

        public bool Idle
        {
            get { return m_running == 0; }
        }

        /// <summary>
        /// AsyncOperationManager calls this when an asynchronous operation, such as a
        /// BackgroundWorker run, is created while this context is current.
        /// </summary>
        public override void OperationStarted()
        {
            Interlocked.Increment(ref m_running);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            // There is no UI thread, so the callback runs on a pool thread. This context is made
            // current there, so that workers the callback starts are counted and post back here
            // too. It is cleared afterwards so the pool thread does not keep it.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                SetSynchronizationContext(this);
                try
                {
                    d(state);
                }
                catch (FileNotFoundException)
                {
                }
                finally
                {
                    SetSynchronizationContext(null);
                    // Sits in finally, so the count drops even when the callback fails and a
                    // waiting test is not left hanging.
                    Interlocked.Decrement(ref m_running);
                }
            });
        }
    }

    /// <summary>The browse options dialog, as ExecuteBrowseOptionsCommand keeps it once it has closed.</summary>
    public class ClosedOptionsDialog : IView<IBrowseOptionsViewModel>
    {
        /// <summary>
        /// The test sets this to an options view model it has already confirmed with OK.
        /// SetViewModel stores into the same property.
        /// </summary>
        public IViewModel ViewModel { get; set; }

        public void SetViewModel(IViewModel viewModel)
        {
            ViewModel = viewModel;
        }
    }

    /// <summary>The address-space browse through its view models, against the model's in-process server.</summary>
    public class ConfigurationBrowseTests : IClassFixture<ModelServer>
    {
        /// <summary>
        /// Reaches the private worker field, the dialog field and the search handlers of
        /// ConfigurationBrowseViewModel.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly ModelServer m_server;
        private readonly ProjectStructure m_project;
        private readonly ShellViewModel m_shell;
        private readonly ConfigurationBrowseViewModel m_viewModel;
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test starts with a fresh
        /// counter.
        /// </summary>
        private readonly WithoutDispatcher m_ui = new WithoutDispatcher();

        /// <summary>
        /// xUnit passes the ModelServer fixture, one for all tests in this class. The shell gets
        /// its hosting shell, and both view model types are registered with
        /// ContainerControlledLifetimeManager (one instance per container) before Prepared is asked
        /// for the browse view model.
        /// </summary>
        public ConfigurationBrowseTests(ModelServer server)
        {
            m_server = server;
            var start = new Bootstrapper();
            m_shell = start.ShellViewModel;
            m_project = m_shell.ProjectStructure;
            m_shell.Shell = new HostingShell { ShellViewModel = m_shell };
            // As ConfigurationBrowseModule.Initialize registers it (its views need WPF, which does not load
            // here); the shell hands the view model the project, itself and the busy spinner. The events log
            // as its module registers it: an object with an event notifier opens it.
            start.Container.RegisterType<IConfigurationBrowseViewModel, ConfigurationBrowseViewModel>(new ContainerControlledLifetimeManager());
            start.Container.RegisterType<IEventsLogViewModel, EventsLogViewModel>(new ContainerControlledLifetimeManager());
            m_viewModel = (ConfigurationBrowseViewModel)m_shell.Prepared(typeof(IConfigurationBrowseViewModel));
        }

        /// <summary>A session selected in the project and connected: the browse view shows its tree.</summary>
        private SessionDisplayItem ConnectedSession()
        {
            // Set on the test thread before Connect, so the work that connecting starts posts to
            // m_ui and is counted. Otherwise the wait below could return before the tree has
            // loaded.
            SynchronizationContext.SetSynchronizationContext(m_ui);
            SessionDisplayItem session = m_server.NewSession(m_project);
            m_project.Select(m_shell, session);
            session.Connect(false, true);
            // Returns once m_ui counts no running operation.
            ModelTests.WaitUntil(() => m_ui.Idle);
            return session;
        }

        /// <summary>Opens the item, as its tree node's expander does, and waits for what that loads.</summary>
        private ReferenceDescriptionDisplayItem Opened(ReferenceDescriptionDisplayItem item)
        {
            // Children are loaded in the background. They appear in BrowseResult only after the
            // wait.
            item.IsExpanded = true;
            ModelTests.WaitUntil(() => m_ui.Idle);
            return item;
        }

        private ReferenceDescriptionDisplayItem Boiler()
        {
            // Walks Root, then Objects, then Boiler, opening and waiting at each step, because a
            // node's BrowseResult is filled only once it has been opened. Returns Boiler already
            // opened.
            ReferenceDescriptionDisplayItem objects = Opened(m_viewModel.Nodes[0]).BrowseResult.First(n => n.DisplayName == "Objects");
            return Opened(Opened(objects).BrowseResult.First(n => n.DisplayName == "Boiler"));
        }

        /// <summary>
        /// The rest of Find Node once its dialog (a WPF window) has set the node id and closed with OK: the
        /// command's background search and its completion, as its worker runs them.
        /// </summary>
        private void Search(string nodeId)
        {
            var dialog = new SearchViewModel { SessionDisplayItem = m_viewModel.SessionDisplayItem, SearchNodeId = nodeId };
            // OK must accept the id: ShowDialogResult is asserted true before the search runs.
            dialog.OkCommand.Execute(null);
            Assert.True(dialog.ShowDialogResult);
            // A fresh worker goes into the private field the command would fill, so the handlers
            // find one there.
            typeof(ConfigurationBrowseViewModel).GetField("_backgroundWorker", Private).SetValue(m_viewModel, new BackgroundWorker());
            // The search argument is the node id as it stands on the session item once OK has run.
            var work = new DoWorkEventArgs(m_viewModel.SessionDisplayItem.SearchNodeId);
            // Runs the DoWork handler synchronously on the test thread with a null sender. Its
            // Result then goes into completed arguments with no error and no cancellation, as a
            // finished worker would pass it.
            typeof(ConfigurationBrowseViewModel).GetMethod("BackgroundWorker_ExecuteSearchNodeIdCommandDoWork", Private).Invoke(m_viewModel, new object[] { null, work });
            typeof(ConfigurationBrowseViewModel).GetMethod("BackgroundWorker_ExecuteSearchNodeIdCommandDoWorkCompleted", Private).Invoke(m_viewModel, new object[] { null, new RunWorkerCompletedEventArgs(work.Result, null, false) });
        }

        [Fact]
        public void ConnectedSessionsTreeLoadsANodesChildrenWhenItOpens()
        {
            SessionDisplayItem session = ConnectedSession();

            ReferenceDescriptionDisplayItem root = Assert.Single(m_viewModel.Nodes);
            // The browse view shows the session's own node collection, not a copy.
            Assert.Same(session.BrowseNodes, m_viewModel.Nodes);
            Assert.True(m_viewModel.SessionConnected);
            Assert.Equal(new[] { "Objects", "Types", "Views" }, root.BrowseResult.Select(n => n.DisplayName));
            Assert.Equal(new[] { "Pressure", "Vent" }, Boiler().BrowseResult.Select(n => n.DisplayName));
            m_project.DeleteSession(session);
        }

        [Fact]
        public void BrowseOptionsChangeWhatARefreshReturns()
        {
            SessionDisplayItem session = ConnectedSession();
            ReferenceDescriptionDisplayItem boiler = Boiler();
            m_viewModel.SelectedItem = boiler;
            Assert.True(m_viewModel.RefreshCommand.CanExecute(null));

            var options = new BrowseOptionsViewModel { Session = session.Session };
            // Initializing may load in the background, hence the wait.
            options.BrowseOptionDisplayItem.Initialize(session.Session, session.Session.BrowseDescription);
            ModelTests.WaitUntil(() => m_ui.Idle);
            // Mask on with only Method checked: refreshing Boiler returns only Vent, and the
            // session's NodeClassMask becomes the value of NodeClass.Method.
            options.BrowseOptionDisplayItem.IsNodeClassMaskChecked = true;
            foreach (var nodeClass in options.BrowseOptionDisplayItem.NodeClassOptions)
            {
                nodeClass.IsChecked = nodeClass.DisplayName == "Method";
            }

            options.OkCommand.Execute(null);
            // Refresh takes its options from this private dialog field, here a closed dialog
            // holding the confirmed options.
            typeof(ConfigurationBrowseViewModel).GetField("_viewBrowseOptions", Private).SetValue(m_viewModel, new ClosedOptionsDialog { ViewModel = options });
            m_viewModel.RefreshCommand.Execute(null);
            ModelTests.WaitUntil(() => m_ui.Idle);
            Assert.Equal("Vent", Assert.Single(boiler.BrowseResult).DisplayName);
            Assert.Equal((uint)NodeClass.Method, session.Session.BrowseDescription.NodeClassMask);

            // Default puts back the options of a new browse description.
            options.DefaultCommand.Execute(null);
            ModelTests.WaitUntil(() => m_ui.Idle);
            m_viewModel.RefreshCommand.Execute(null);
            ModelTests.WaitUntil(() => m_ui.Idle);
            // With default options both Pressure and Vent come back again.
            Assert.Equal(2, boiler.BrowseResult.Count);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void CancelBrowseStopsAContinuedBrowseAfterItsPageOnce()
        {
            SessionDisplayItem session = ConnectedSession();
            // The tree loaded down to the Boiler, so that a refresh browses the Boiler alone.
            ReferenceDescriptionDisplayItem boiler = m_viewModel.Nodes[0];
            foreach (string name in new[] { "Objects", "Boiler" })
            {
                // Loads synchronously rather than through the expander, so nothing is left running
                // before the cancel.
                boiler.LoadChildrenSynchronously();
                boiler = (ReferenceDescriptionDisplayItem)boiler.Children.Single(n => n.DisplayName == name);
            }
            m_viewModel.SelectedItem = boiler;
            // One reference per page: Boiler's two children take a Browse and then a BrowseNext.
            session.Session.BrowseDescription.MaxReferencesReturned = 1;

            // Issued before the refresh starts, yet it stops that refresh's continuation: only the
            // first page, Pressure, is kept.
            m_viewModel.CancelBrowseCommand.Execute(null);
            m_viewModel.RefreshCommand.Execute(null);
            ModelTests.WaitUntil(() => m_ui.Idle);
            Assert.Equal("Pressure", Assert.Single(boiler.BrowseResult).DisplayName);

            // The next browse reads every page again.
            m_viewModel.RefreshCommand.Execute(null);
            ModelTests.WaitUntil(() => m_ui.Idle);
            Assert.Equal(2, boiler.BrowseResult.Count);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void SearchOpensTheTreeDownToANodeNotLoadedYetAndSelectsIt()
        {
            SessionDisplayItem session = ConnectedSession();

            Search(m_server.Pressure.NodeId.ToString());

            // Nothing below the root was opened before the search, so each of these children was
            // loaded by the search itself.
            var objects = (ReferenceDescriptionDisplayItem)m_viewModel.Nodes[0].Children.Single(n => n.DisplayName == "Objects");
            var boiler = (ReferenceDescriptionDisplayItem)objects.Children.Single(n => n.DisplayName == "Boiler");
            var pressure = (ReferenceDescriptionDisplayItem)boiler.Children.Single(n => n.DisplayName == "Pressure");
            Assert.True(pressure.IsSelected);
            Assert.True(boiler.IsExpanded);
            Assert.False(m_shell.BusySpinnerControlService.IsBusy);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void InvalidNodeIdInTheSearchIsRefusedWithItsMessage()
        {
            SessionDisplayItem session = ConnectedSession();
            var errors = new List<TraceEventArgs>();
            // Only trace events that carry an exception are kept. Tracing.Instance is static, so
            // the handler is removed before the asserts.
            EventHandler<TraceEventArgs> log = (sender, e) => { if (e.Exception != null) errors.Add(e); };
            Tracing.Instance.TraceEventHandler += log;

            Search("ns=x;s=Pressure");

            Tracing.Instance.TraceEventHandler -= log;
            TraceEventArgs error = Assert.Single(errors);
            // The message is the first format argument of the traced error.
            Assert.Contains("Invalid NodeId 'ns=x;s=Pressure'", (string)error.Arguments[0]);
            // The refused search loads nothing under the root and still clears the busy spinner.
            Assert.True(m_viewModel.Nodes[0].HasNoChildrenLoaded);
            Assert.False(m_shell.BusySpinnerControlService.IsBusy);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void MonitorAllChildrenCreatesOneMonitoredItemPerVariableChild()
        {
            SessionDisplayItem session = ConnectedSession();
            SubscriptionDisplayItem subscription = m_project.CreateSubscription(session);
            // Show References (the menu's check) puts a node's children under their reference types. Monitoring
            // the children of a node itself first opens it through the WPF dispatcher, which does not run here;
            // those of a reference type are there already.
            session.ShowReferencesActive = true;
            m_viewModel.SelectedItem = m_viewModel.Nodes[0];
            m_viewModel.ShowReferencesCommand.Execute(null);
            // With references shown, a node's BrowseResult holds reference-type groups such as
            // Organizes and HasComponent, and the target nodes are their Children.
            BaseTreeViewDisplayItem objects = Opened(m_viewModel.Nodes[0]).BrowseResult.Single(g => g.DisplayName == "Organizes").Children.First(n => n.DisplayName == "Objects");
            BaseTreeViewDisplayItem boiler = Opened((ReferenceDescriptionDisplayItem)objects).BrowseResult.Single(g => g.DisplayName == "Organizes").Children.First(n => n.DisplayName == "Boiler");
            m_viewModel.SelectedItem = Opened((ReferenceDescriptionDisplayItem)boiler).BrowseResult.Single(g => g.DisplayName == "HasComponent");
            Assert.Equal(new[] { "Pressure", "Vent" }, m_viewModel.SelectedItem.Children.Select(n => n.DisplayName));

            // Of Boiler's two components only Pressure is a variable, so one monitored item
            // results. Its display name is the browse path joined with dots.
            m_viewModel.MonitorAllChildrenCommand.Execute(null);
            ModelTests.WaitUntil(() => m_ui.Idle);

            ClientMonitoredItem item = Assert.Single(subscription.Subscription.MonitoredItems);
            Assert.Equal(m_server.Pressure.NodeId, item.NodeId);
            Assert.Equal("Root.Objects.Boiler.Pressure", item.DisplayName);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void DoubleClickAddsTheItemOfTheNodesClass()
        {
            SessionDisplayItem session = ConnectedSession();
            ReferenceDescriptionDisplayItem boiler = Boiler();
            // Pressure is a variable, Vent a method and Boiler an object. Each double-click adds a
            // different item type, in this order, to the one subscription.
            foreach (ReferenceDescriptionDisplayItem node in new[] { boiler.BrowseResult[0], boiler.BrowseResult[1], boiler })
            {
                m_viewModel.SelectedItem = node;
                m_viewModel.CreateMonitorItem();
                ModelTests.WaitUntil(() => m_ui.Idle);
            }

            SubscriptionDisplayItem subscription = Assert.Single(session.Subscriptions);
            // Also waits until no child item is still processing before its type and name are
            // read.
            ModelTests.WaitUntil(() => subscription.ChildrenItems.OfType<BaseDisplayItem>().All(i => !i.IsProcessing));
            Assert.Equal(new[] { typeof(MonitoredItemDisplayItem), typeof(MethodDisplayItem), typeof(EventItemDisplayItem) }, subscription.ChildrenItems.Select(i => i.GetType()));
            Assert.Equal("Root.Objects.Boiler.Pressure", ((MonitoredItemDisplayItem)subscription.ChildrenItems[0]).Name);
            // Adding the event item opens the events view.
            Assert.True(m_shell.IsEventsViewOpen);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void NodeIdPickerReturnsThePickedDataTypesId()
        {
            SessionDisplayItem session = ConnectedSession();
            // An odd value, so that a change by the picker would show.
            session.Session.BrowseDescription.MaxReferencesReturned = 7;
            var picker = new NodeIdPickerViewModel { StartNodeId = DataTypeIds.BaseDataType };
            picker.Initialize(m_shell);
            // The picker browses with a copy of the session's browse options and leaves the session's as they were.
            Assert.Equal(7u, session.Session.BrowseDescription.MaxReferencesReturned);
            ModelTests.WaitUntil(() => m_ui.Idle);
            AddressSpaceViewModel tree = picker.AddressSpaceViewModel;
            // The toolbar points back to the tree it belongs to.
            Assert.Same(tree, ((BrowseToolbar)tree.Toolbar).Parent);

            // The picker's tree view hands on the node the user selects.
            ReferenceDescriptionDisplayItem boolean = tree.Nodes[0].BrowseResult.First(n => n.DisplayName == "Boolean");
            tree.SelectedNode = boolean;
            // Setting SelectedNode is not enough: the event the tree view would raise is raised
            // too, so the picker takes the node.
            tree.RaiseSelectedItemChanged(boolean);
            // A null error for NodeIdText means the picked id passed validation, which enables OK.
            Assert.Null(((IDataErrorInfo)picker)["NodeIdText"]);
            Assert.True(picker.IsOkButtonEnabled);
            picker.OkCommand.Execute(null);

            Assert.True(picker.ShowDialogResult);
            Assert.Equal(DataTypeIds.Boolean, picker.Node);
            Assert.Equal("Boolean", picker.DisplayName.Text);
            Assert.Equal(NodeClass.DataType, picker.NodeClass);
            m_project.DeleteSession(session);
        }
    }
}
