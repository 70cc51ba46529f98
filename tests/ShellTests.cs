/*
 * Tests of the shell's view model built by the Bootstrapper over its container. The tests save a
 * project to a temporary file, close it and open it again, then check which sessions, selection
 * and file path come back. They answer the close question with Cancel, Yes and No to see when a
 * modified project really closes. They check that resolved view models are handed the shell's view
 * model and the dialog service, and that the pane open flags and open commands follow the open and
 * close commands.
 */
using System.IO;
using System.Linq;
using Calrito.Opc.Client.ApplicationSettingsManagement;
using Calrito.Opc.Client.Interfaces.Services.DialogService;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.EventsLog;
using Calrito.Opc.Client.Properties;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Client.ValuesLog;
using Calrito.Opc.Ua.Client;
using Opc.Ua;
using Unity;
using Unity.Lifetime;
using Xunit;

// The program holds one project per process (ProjectStructure's current project and ProjectCommands are
// static), so the test classes, each of which starts its own, run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calrito.Opc.Client.Tests
{
    /// <summary>
    /// The main window, as far as the shell's view model uses it: hosts no view; a closed pane is reported back
    /// to the shell's view model, as the Shell window does.
    /// </summary>
    public class HostingShell : IShell
    {
        /// <summary>
        /// Close dereferences this field, so it must be set before the shell's view model closes
        /// any pane.
        /// </summary>
        public ShellViewModel ShellViewModel;
        public void Open(IViewModel viewModel, ViewsPaneLocation paneLocation, bool isActive) { }
        public void Close(IViewModel viewModel) { ShellViewModel.NotifyCloseViewFor(viewModel); }
        public void ActivateFirstDocument() { }
        public INodeIdPickerViewModel ShowNodeIdPickerForDataType() { return null; }
    }

    /// <summary>The start: the shell's view model over the container the bootstrapper fills.</summary>
    public class ShellTests
    {

        private static SessionDisplayItem NewSession(ProjectStructure project, string name)
        {
            // Adds a session to the project and names it; the name is what the reopened project is
            // checked against.
            var session = project.CreateSession(ApplicationManagement.Application.CreateSession("opc.tcp://localhost:48440/shell", MessageSecurityMode.None, SecurityPolicy.None, MessageEncoding.Binary, null, null), true);
            session.Name = name;
            return session;
        }

        [Fact]
        public void SavedProjectOpensIntoTheProjectAndClosingEmptiesIt()
        {
            ShellViewModel shell = new Bootstrapper().ShellViewModel;
            ProjectStructure project = shell.ProjectStructure;
            NewSession(project, "Line 1");
            // GetTempFileName creates an empty file with a unique name, which SaveProject then
            // writes and the test deletes at the end.
            string file = Path.GetTempFileName();
            project.SaveProject(file);
            // Closing right after saving returns true and clears the sessions, so the reopen below
            // starts from an empty project.
            Assert.True(shell.CloseProject());
            Assert.Empty(project.Sessions);

            // The same ProjectStructure instance is read afterwards, so opening loads the file
            // into it rather than into a new object.
            shell.OpenProject(file);

            SessionDisplayItem loaded = Assert.Single(project.Sessions);
            Assert.Equal("Line 1", loaded.Name);
            // The one session that was loaded also becomes the selected session.
            Assert.Same(loaded, project.SelectedSession);
            Assert.Equal(file, shell.ProjectFilePath);
            // Closing clears all three: the sessions, the selection and the remembered file path.
            Assert.True(shell.CloseProject());
            Assert.Empty(project.Sessions);
            Assert.Null(project.SelectedSession);
            Assert.Null(shell.ProjectFilePath);
            File.Delete(file);
        }

        [Fact]
        public void ModifiedProjectClosesOnlyWhenTheUserLetsIt()
        {
            var bootstrapper = new Bootstrapper();
            // The test sets Answer to steer each close attempt and counts Messages at the end.
            var dialogs = new ApplicationSettingsManagementTests.UserDialogs { Answer = DialogResult.Cancel };
            // A second shell's view model is built over the same container and project but with
            // these dialogs, borrowing the first one's busy spinner service.
            var shell = new ShellViewModel(bootstrapper.Container, bootstrapper.Container.Resolve<ProjectStructure>(), bootstrapper.ShellViewModel.BusySpinnerControlService, dialogs);
            NewSession(shell.ProjectStructure, "Line 2");

            // Cancel leaves the modified project open with its session.
            Assert.False(shell.CloseProject());
            Assert.Single(shell.ProjectStructure.Sessions);

            // Yes saves first: a new project with no file chosen stays open.
            dialogs.Answer = DialogResult.Yes;
            Assert.False(shell.CloseProject());
            Assert.Single(shell.ProjectStructure.Sessions);

            // No drops the changes, so the project closes and its sessions are cleared.
            dialogs.Answer = DialogResult.No;
            Assert.True(shell.CloseProject());
            Assert.Empty(shell.ProjectStructure.Sessions);
            // Each of the three close attempts showed one message.
            Assert.Equal(3, dialogs.Messages.Count);
        }

        [Fact]
        public void ViewModelsGetWhatTheStartHandsThem()
        {
            var bootstrapper = new Bootstrapper();
            // As the settings module registers it (beside its WPF views, which do not load here).
            bootstrapper.Container.RegisterType<ICertificatesManagementViewModel, CertificatesManagementViewModel>();

            // Prepared resolves the type from the container and hands the result the shell's view
            // model and the dialog service, as the asserts below check.
            var certificates = (CertificatesManagementViewModel)bootstrapper.ShellViewModel.Prepared(typeof(ICertificatesManagementViewModel));

            Assert.Same(bootstrapper.ShellViewModel, certificates.ShellViewModel);
            Assert.Same(bootstrapper.Container.Resolve<IDialogService>(), certificates.DialogService);
        }

        [Fact]
        public void ViewOpenFlagsFollowTheOpenAndCloseCommands()
        {
            var bootstrapper = new Bootstrapper();
            // As the properties, values log and events log modules register them (beside their WPF views, which do not load here).
            bootstrapper.Container.RegisterType<IPropertiesViewModel, PropertiesViewModel>(new ContainerControlledLifetimeManager());
            bootstrapper.Container.RegisterType<IValuesLogViewModel, ValuesLogViewModel>(new ContainerControlledLifetimeManager());
            bootstrapper.Container.RegisterType<IEventsLogViewModel, EventsLogViewModel>(new ContainerControlledLifetimeManager());
            ShellViewModel shell = bootstrapper.ShellViewModel;
            // HostingShell reports closes back, so ClosePaneCommand reaches NotifyCloseViewFor and
            // clears the matching open flag.
            shell.Shell = new HostingShell { ShellViewModel = shell };
            // Initialize runs after Shell is set; once it has run, PropertiesViewModel exists and
            // points back at this shell.
            shell.Initialize();
            Assert.Same(shell, ((PropertiesViewModel)shell.PropertiesViewModel).ShellViewModel);

            shell.OpenPropertiesViewCommand.Execute(null);
            shell.OpenValuesLogViewCommand.Execute(null);

            Assert.True(shell.IsPropertiesViewOpen);
            Assert.True(shell.IsDataChangesViewOpen);
            Assert.False(shell.IsEventsViewOpen);
            Assert.Contains(shell.PropertiesViewModel, shell.Tools);
            // An open command can't execute while its view is open, and it can execute again once
            // the view is closed.
            Assert.False(shell.OpenPropertiesViewCommand.CanExecute(null));
            Assert.False(shell.OpenValuesLogViewCommand.CanExecute(null));
            Assert.True(shell.OpenEventsLogViewCommand.CanExecute(null));
            shell.OpenEventsLogViewCommand.Execute(null);
            Assert.True(shell.IsEventsViewOpen);
            Assert.Same(shell, ((EventsLogViewModel)bootstrapper.Container.Resolve<IEventsLogViewModel>()).ShellViewModel);
            shell.ClosePaneCommand.Execute(shell.PropertiesViewModel);
            Assert.False(shell.IsPropertiesViewOpen);
            Assert.True(shell.IsDataChangesViewOpen);
            Assert.True(shell.OpenPropertiesViewCommand.CanExecute(null));
        }
    }
}
