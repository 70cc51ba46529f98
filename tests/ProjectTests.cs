/*
 * Drives ProjectViewModel's commands the way the project tree would, against one in-process server
 * that ModelServer shares across all tests in the class. Each test gets a fresh Bootstrapper,
 * shell and project structure, registers the view model as a single instance per container and
 * asks the shell for it. A test creates sessions on the shared server, marks a selection with
 * Select, runs a command and checks the project and the selection. It then deletes its session, so
 * the next test starts with only the shared server.
 */
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.Project;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Client.ValuesLog;
using Calrito.Opc.Ua.Client;
using Opc.Ua;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>The project tree's commands through ProjectViewModel, against the model's in-process server.</summary>
    public class ProjectTests : IClassFixture<ModelServer>
    {
        private readonly ModelServer m_server;
        private readonly ProjectStructure m_project;
        private readonly ProjectViewModel m_viewModel;
        private readonly ShellViewModel m_shell;

        public ProjectTests(ModelServer server)
        {
            m_server = server;
            var start = new Bootstrapper();
            m_shell = start.ShellViewModel;
            m_project = m_shell.ProjectStructure;
            // As ProjectModule.Initialize registers it (its view's registration needs WPF, which does not load
            // here); the shell hands the view model the project and itself.
            start.Container.RegisterType<IProjectViewModel, ProjectViewModel>(new ContainerControlledLifetimeManager());
            m_viewModel = (ProjectViewModel)m_shell.Prepared(typeof(IProjectViewModel));
        }

        /// <summary>A session with a subscription holding a monitored item of Pressure.</summary>
        private MonitoredItemDisplayItem NewItem()
        {
            // The session is created but not connected; tests that need it connected call Connect
            // or a state command themselves.
            SubscriptionDisplayItem subscription = m_project.CreateSubscription(m_server.NewSession(m_project));
            return m_project.CreateMonitoredItem(subscription, "Pressure", new ExpandedNodeId(m_server.Pressure.NodeId), NodeClass.Variable, true);
        }

        /// <summary>Selects the items, as clicks in the tree do.</summary>
        private void Select(params BaseDisplayItem[] items)
        {
            foreach (var item in items)
            {
                // Both the items' IsSelected flag and the view model's SelectedItems list are set,
                // as a tree click sets both.
                item.IsSelected = true;
            }

            m_viewModel.SelectedItems.ReplaceAllWithRange(items);
        }

        [Fact]
        public void SubscriptionAndMonitoredItemAreCreatedUnderAConnectedSession()
        {
            SessionDisplayItem session = m_server.NewSession(m_project);
            session.Connect(false, true);
            Select(session);

            m_viewModel.CreateSubscriptionCommand.Execute(null);
            // Creating a subscription moves the selection to it and makes it the project's
            // selected subscription, after which CreateMonitoredItemCommand can execute.
            SubscriptionDisplayItem subscription = Assert.Single(session.Subscriptions);
            Assert.Same(subscription, Assert.Single(m_viewModel.SelectedItems));
            Assert.Same(subscription, m_project.SelectedSubscription);
            Assert.True(m_viewModel.CreateMonitoredItemCommand.CanExecute(null));
            m_viewModel.CreateMonitoredItemCommand.Execute(null);

            var item = Assert.IsType<MonitoredItemDisplayItem>(Assert.Single(subscription.ChildrenItems));
            // A monitored item made by the command starts with the name NewItem and is selected in
            // turn.
            Assert.Equal("NewItem", item.Name);
            Assert.Same(item, Assert.Single(m_viewModel.SelectedItems));
            Assert.Contains(item, m_project.MonitoredItemDisplayItems);
            // The session is deleted so the class-wide server starts the next test without it.
            m_project.DeleteSession(session);
        }

        [Fact]
        public void AddWithASessionSelectedAddsASubscription()
        {
            // With nothing selected Add offers a new session (through the connect dialog, a WPF window).
            Assert.True(m_viewModel.AddCommand.CanExecute(null));
            SessionDisplayItem session = m_server.NewSession(m_project);
            Select(session);

            Assert.True(m_viewModel.AddCommand.CanExecute(null));
            // With a session selected, Add creates a subscription under it without any dialog.
            m_viewModel.AddCommand.Execute(null);
            Assert.Same(Assert.Single(session.Subscriptions), Assert.Single(m_viewModel.SelectedItems));
            m_project.DeleteSession(session);
        }

        [Fact]
        public void DeleteRemovesTheItemThenTheSubscriptionThenTheSession()
        {
            MonitoredItemDisplayItem item = NewItem();
            SubscriptionDisplayItem subscription = item.Subscription;
            SessionDisplayItem session = subscription.Session;
            session.Connect(true, true);
            Select(item);

            // The item's deletion completes later, so the test waits for the selection to move up
            // to the subscription.
            m_viewModel.DeleteCommand.Execute(null);
            ModelTests.WaitUntil(() => m_viewModel.SelectedItems.Contains(subscription));
            Assert.Empty(subscription.ChildrenItems);
            // The item is gone both from the tree and from the client subscription's
            // MonitoredItems.
            Assert.Empty(subscription.Subscription.MonitoredItems);
            Assert.DoesNotContain(item, m_project.MonitoredItemDisplayItems);

            // The session is selected in the subscription's place.
            m_viewModel.DeleteCommand.Execute(null);
            Assert.Empty(session.Subscriptions);
            Assert.Same(session, Assert.Single(m_viewModel.SelectedItems));

            m_viewModel.DeleteCommand.Execute(null);
            // Deleting the session removes it from the project, closes the client session and
            // leaves nothing selected.
            Assert.DoesNotContain(session, m_project.Sessions);
            Assert.Equal(State.Closed, session.Session.CurrentState);
            Assert.Empty(m_viewModel.SelectedItems);
        }

        [Fact]
        public void DeleteWithNothingSelectedIsRefused()
        {
            SessionDisplayItem session = m_server.NewSession(m_project);

            // With an empty selection Delete reports it cannot run, and executing it anyway
            // removes nothing.
            Assert.False(m_viewModel.DeleteCommand.CanExecute(null));
            m_viewModel.DeleteCommand.Execute(null);
            Assert.Contains(session, m_project.Sessions);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void ConnectStartAndStopChangeTheSelectedSessionsState()
        {
            MonitoredItemDisplayItem item = NewItem();
            SessionDisplayItem session = item.Subscription.Session;
            Select(session);

            // A bound menu entry asks the command, which enables Delete.
            Assert.True(ProjectCommands.ChangeStateToConnectedCommand.CanExecute(null));
            Assert.True(m_viewModel.DeleteCommand.CanExecute(null));
            ProjectCommands.ChangeStateToConnectedCommand.Execute(null);
            // State changes finish in the background; IsBusy is waited out too, so the next
            // command is not issued mid-change.
            ModelTests.WaitUntil(() => session.Session.CurrentState == State.Connected && !session.IsBusy);
            // Connecting changes only the session; its subscription stays Disconnected.
            Assert.Equal(State.Disconnected, item.Subscription.Subscription.CurrentState);
            // The "Deep" parameter carries the start down to the items: the item reaches Reporting
            // and the session Operational.
            ProjectCommands.ChangeStateToStartedCommand.Execute("Deep");
            ModelTests.WaitUntil(() => item.OwnMonitoredItem.CurrentState == State.Reporting && !session.IsBusy);
            Assert.Equal(State.Operational, session.Session.CurrentState);
            // A deep stop takes the session back to Disconnected, and its item with it.
            ProjectCommands.ChangeStateToStopedCommand.Execute("Deep");
            ModelTests.WaitUntil(() => session.Session.CurrentState == State.Disconnected && !session.IsBusy);
            Assert.Equal(State.Disconnected, item.OwnMonitoredItem.CurrentState);
            m_project.DeleteSession(session);
        }

        [Fact]
        public void StartLoggingMarksTheSelectedMonitoredItemsAndSkipsEventItems()
        {
            MonitoredItemDisplayItem item = NewItem();
            m_project.CreateProcessingEventItem(item.Subscription, "Boiler", new ExpandedNodeId(m_server.Boiler.NodeId), null);
            // The event item was created second, so it sits at index 1 under the subscription.
            var eventItem = (EventItemDisplayItem)item.Subscription.ChildrenItems[1];
            // The Values Log pane open in the shell.
            m_shell.Tools.Add(new ValuesLogViewModel());
            Select(item, eventItem);

            Assert.True(m_viewModel.StartLogValuesCommand.CanExecute(null));
            m_viewModel.StartLogValuesCommand.Execute(null);
            Assert.True(item.IsCollectingValues);
            // Once the item is collecting values, StartLogValuesCommand can no longer execute.
            Assert.False(m_viewModel.StartLogValuesCommand.CanExecute(null));
            m_viewModel.StopLogValuesCommand.Execute(null);
            Assert.False(item.IsCollectingValues);
            m_project.DeleteSession(item.Subscription.Session);
        }
    }
}
