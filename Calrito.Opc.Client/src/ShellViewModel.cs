namespace Calrito.Opc.Client
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using Calrito.Opc.Client.Interfaces.Services;
    using Calrito.Opc.Client.Interfaces.Services.DialogService;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Microsoft.Practices.Prism.Commands;
    using Unity;
    using Unity.Resolution;

    /// <summary>
    /// The main window's state: the project and its file, the documents and tools open in the shell's
    /// panes, the commands of the menu and toolbar, the busy spinner. It makes no WPF call itself: the
    /// Shell window (IShell) hosts the views it opens, the dialog service shows the modal ones.
    /// </summary>
    public class ShellViewModel : BaseViewModel, IShellViewModel
    {
        private const string ProjectFileFilter = "Project files (*.xml)|*.xml|All files (*.*)|*.*";

        /// <summary>
        /// The pane each view opens in: the middle pane holds the documents, the others the tools.
        /// </summary>
        private static readonly Dictionary<Type, ViewsPaneLocation> PaneOf = new Dictionary<Type, ViewsPaneLocation>
        {
            { typeof(IProjectViewModel), ViewsPaneLocation.Left },
            { typeof(IConfigurationBrowseViewModel), ViewsPaneLocation.Left },
            { typeof(IDataAccessDocumentViewModel), ViewsPaneLocation.Middle },
            { typeof(IPropertiesViewModel), ViewsPaneLocation.Right },
            { typeof(IMessageLogViewModel), ViewsPaneLocation.Bottom },
            { typeof(IValuesLogViewModel), ViewsPaneLocation.Bottom },
            { typeof(IEventsLogViewModel), ViewsPaneLocation.Bottom },
        };

        /// <summary>
        /// The views RestoreDocumentsAndTools opens. The message log is made with them: from then on it
        /// collects the stack's trace.
        /// </summary>
        private static readonly Type[] DefaultViews =
        {
            typeof(IProjectViewModel),
            typeof(IConfigurationBrowseViewModel),
            typeof(IDataAccessDocumentViewModel),
            typeof(IPropertiesViewModel),
            typeof(IMessageLogViewModel),
        };

        private readonly IUnityContainer _container;
        private readonly HashSet<IViewModel> _initialized = new HashSet<IViewModel>();
        private string _projectFilePath;

        public ShellViewModel(IUnityContainer container, ProjectStructure projectStructure, IBusySpinnerControlService busySpinnerControlService, IDialogService dialogService)
        {
            _container = container;
            ProjectStructure = projectStructure;
            BusySpinnerControlService = busySpinnerControlService;
            DialogService = dialogService;
            Title = "Calrito OPC UA Client";
            Documents = new ObservableCollection<INotifyPropertyChanged>();
            Tools = new ObservableCollection<INotifyPropertyChanged>();
            OpenViewCommand = new DelegateCommand<object>(contract => OpenView((Type)contract));
            OpenPropertiesViewCommand = new DelegateCommand<object>(o => OpenView(typeof(IPropertiesViewModel)), o => !IsPropertiesViewOpen);
            OpenValuesLogViewCommand = new DelegateCommand<object>(o => OpenView(typeof(IValuesLogViewModel)), o => !IsDataChangesViewOpen);
            OpenEventsLogViewCommand = new DelegateCommand<object>(o => OpenView(typeof(IEventsLogViewModel)), o => !IsEventsViewOpen);
            ClosePaneCommand = new DelegateCommand<object>(viewModel => ClosePane((IViewModel)viewModel));
            ShowDialogCommand = new DelegateCommand<object>(contract => ShowDialog((Type)contract));
            ShowAboutBoxCommand = new DelegateCommand<object>(o => ShowAboutBox());
            OpenProjectCommand = new DelegateCommand<object>(o => ReportFailure(AskAndOpenProject));
            SaveProjectCommand = new DelegateCommand<object>(o => ReportFailure(() => SaveProject()));
            CloseProjectCommand = new DelegateCommand<object>(o => CloseProject());
            CancelBusyCommand = new DelegateCommand<object>(o => BusySpinnerControlService.OnCancelProcesses(this));
        }

        #region Properties

        public ProjectStructure ProjectStructure { get; set; }

        public IBusySpinnerControlService BusySpinnerControlService { get; set; }

        public IDialogService DialogService { get; private set; }

        public IShell Shell { get; set; }

        public ObservableCollection<INotifyPropertyChanged> Documents { get; set; }

        public ObservableCollection<INotifyPropertyChanged> Tools { get; set; }

        public IPropertiesViewModel PropertiesViewModel { get; private set; }

        /// <summary>
        /// The file the project was opened from or last saved to; null for a new project.
        /// </summary>
        public string ProjectFilePath
        {
            get { return _projectFilePath; }
            private set
            {
                _projectFilePath = value;
                OnPropertyChanged("ProjectFilePath");
            }
        }

        /// <summary>
        /// The folder certificates were last exported to, kept in the client settings.
        /// </summary>
        public string LastExportCertificateDirectory
        {
            get { return ClientSettings.Default.LastExportCertificateDirectory; }
            set { ClientSettings.Default.LastExportCertificateDirectory = value; }
        }

        public bool IsPropertiesViewOpen
        {
            get { return PropertiesViewModel != null && Tools.Contains(PropertiesViewModel); }
        }

        public bool IsDataChangesViewOpen
        {
            get { return Tools.OfType<IValuesLogViewModel>().Any(); }
        }

        public bool IsEventsViewOpen
        {
            get { return Tools.OfType<IEventsLogViewModel>().Any(); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Opens the view of the view model contract given as parameter in its pane.
        /// </summary>
        public DelegateCommand<object> OpenViewCommand { get; private set; }

        public DelegateCommand<object> OpenPropertiesViewCommand { get; private set; }

        public DelegateCommand<object> OpenValuesLogViewCommand { get; private set; }

        public DelegateCommand<object> OpenEventsLogViewCommand { get; private set; }

        /// <summary>
        /// Closes the pane of the view model given as parameter, when the view model lets it close.
        /// </summary>
        public DelegateCommand<object> ClosePaneCommand { get; private set; }

        /// <summary>
        /// Shows the view of the view model contract given as parameter as a modal dialog.
        /// </summary>
        public DelegateCommand<object> ShowDialogCommand { get; private set; }

        public DelegateCommand<object> ShowAboutBoxCommand { get; private set; }

        public DelegateCommand<object> OpenProjectCommand { get; private set; }

        public DelegateCommand<object> SaveProjectCommand { get; private set; }

        public DelegateCommand<object> CloseProjectCommand { get; private set; }

        public DelegateCommand<object> CancelBusyCommand { get; private set; }

        #endregion

        #region Views

        /// <summary>
        /// Makes the view models that others reach through the shell before any view opens.
        /// </summary>
        public override void Initialize()
        {
            PropertiesViewModel = (IPropertiesViewModel)Prepared(typeof(IPropertiesViewModel));
        }

        /// <summary>
        /// Resolves the view model of the contract; the first time, hands it what it expects and
        /// initializes it.
        /// </summary>
        public IViewModel Prepared(Type contract)
        {
            var viewModel = (IViewModel)_container.Resolve(contract);
            if (_initialized.Add(viewModel))
            {
                HandIn(viewModel);
                viewModel.Initialize();
            }

            return viewModel;
        }

        /// <summary>
        /// Sets each public property of the view model whose type is the project, the shell, the
        /// properties panel or a service to the one the program shares.
        /// </summary>
        private void HandIn(IViewModel viewModel)
        {
            var handed = new Dictionary<Type, object>
            {
                { typeof(ProjectStructure), ProjectStructure },
                { typeof(IShellViewModel), this },
                { typeof(IPropertiesViewModel), PropertiesViewModel },
                { typeof(IBusySpinnerControlService), BusySpinnerControlService },
                { typeof(IDialogService), DialogService },
            };
            foreach (var property in viewModel.GetType().GetProperties())
            {
                object value;
                if (property.GetSetMethod() != null && handed.TryGetValue(property.PropertyType, out value) && value != null)
                {
                    property.SetValue(viewModel, value);
                }
            }
        }

        /// <summary>
        /// The view the container holds for the view model's contract (its ViewModelInterfaceName),
        /// built around this view model.
        /// </summary>
        public IView ResolveView(IViewModel viewModel)
        {
            Type contract = Type.GetType(viewModel.ViewModelInterfaceName);
            var view = (IView)_container.Resolve(typeof(IView<>).MakeGenericType(contract), new DependencyOverride(contract, viewModel));
            view.SetViewModel(viewModel);
            return view;
        }

        /// <summary>
        /// Opens the view of the contract in its pane, or brings it forward when it is open.
        /// </summary>
        public void OpenView(Type contract)
        {
            IViewModel viewModel = Prepared(contract);
            ViewsPaneLocation pane = PaneOf[contract];
            var views = pane == ViewsPaneLocation.Middle ? Documents : Tools;
            if (!views.Contains(viewModel))
            {
                views.Add(viewModel);
                var messageLog = viewModel as IMessageLogViewModel;
                if (messageLog != null)
                {
                    messageLog.IsCloseMessageLogView = false;
                }
            }

            Shell.Open(viewModel, pane, true);
            ViewsAreOpenPropertiesChanges();
        }

        private void ClosePane(IViewModel viewModel)
        {
            if (viewModel.Close())
            {
                Shell.Close(viewModel);
            }
        }

        public void NotifyCloseViewFor(IViewModel viewModel)
        {
            Documents.Remove(viewModel);
            Tools.Remove(viewModel);
            ViewsAreOpenPropertiesChanges();
        }

        public void ViewsAreOpenPropertiesChanges()
        {
            OnPropertyChanged("IsPropertiesViewOpen");
            OnPropertyChanged("IsDataChangesViewOpen");
            OnPropertyChanged("IsEventsViewOpen");
            RaiseCanExecuteChangedCommand(OpenPropertiesViewCommand);
            RaiseCanExecuteChangedCommand(OpenValuesLogViewCommand);
            RaiseCanExecuteChangedCommand(OpenEventsLogViewCommand);
        }

        public void RestoreDocumentsAndTools()
        {
            foreach (Type contract in DefaultViews)
            {
                OpenView(contract);
            }

            Shell.ActivateFirstDocument();
        }

        private void ShowDialog(Type contract)
        {
            var viewModel = (IViewModel)_container.Resolve(contract);
            HandIn(viewModel);
            viewModel.Initialize();
            DialogService.ShowView(ResolveView(viewModel), true);
        }

        private void ShowAboutBox()
        {
            var aboutBox = _container.Resolve<IAboutBoxViewModel>();
            aboutBox.Initialize(Path.GetDirectoryName(GetType().Assembly.Location));
            DialogService.ShowView(ResolveView(aboutBox), true);
        }

        #endregion

        #region Project

        /// <summary>
        /// Closes the open project, then adds the sessions of the project file and selects the first.
        /// </summary>
        public void OpenProject(string filePath)
        {
            if (CloseProject())
            {
                var sessions = ProjectStructure.OpenProject(filePath);
                ProjectFilePath = filePath;
                ProjectStructure.Select(this, sessions.Take(1).ToList<BaseDisplayItem>());
            }
        }

        /// <summary>
        /// Asks to save a modified project, then deletes its sessions and empties the logs.
        /// </summary>
        public bool CloseProject()
        {
            if (ProjectStructure.ProjectIsModified)
            {
                var answer = DialogService.ShowMessageBoxConfirmYesNoCancel("Save the changes to the project?", Title);
                if (answer == DialogResult.Cancel || (answer == DialogResult.Yes && !SaveProject()))
                {
                    return false;
                }
            }

            foreach (var session in ProjectStructure.Sessions.ToList())
            {
                ProjectStructure.DeleteSession(session);
            }

            ProjectStructure.ValuesLogList.Clear();
            ProjectStructure.EventsLogList.Clear();
            ProjectStructure.ProjectIsModified = false;
            ProjectFilePath = null;
            ProjectStructure.Select(this, new List<BaseDisplayItem>());
            return true;
        }

        /// <summary>
        /// Saves the project to its file; a new project asks for one first. False when no file is chosen.
        /// </summary>
        public bool SaveProject()
        {
            if (ProjectFilePath == null)
            {
                var descriptor = new FileDialogDescriptor { Filter = ProjectFileFilter, DefaultExt = ".xml", Title = "Save project" };
                if (!DialogService.ShowSaveFileDialog(descriptor))
                {
                    return false;
                }

                ProjectFilePath = descriptor.FileName;
            }

            ProjectStructure.SaveProject(ProjectFilePath);
            return true;
        }

        private void AskAndOpenProject()
        {
            var descriptor = new FileDialogDescriptor { Filter = ProjectFileFilter, Title = "Open project" };
            if (DialogService.ShowOpenFileDialog(descriptor))
            {
                OpenProject(descriptor.FileName);
            }
        }

        /// <summary>
        /// Runs a project file job; a file that can't be read or written is reported, not thrown.
        /// </summary>
        private void ReportFailure(Action job)
        {
            try
            {
                job();
            }
            catch (Exception e)
            {
                ApplicationManagement.Log(TraceMasks.Error, "Shell", e.Message, e);
                DialogService.ShowMessageBoxError(e.Message, Title);
            }
        }

        public void SaveClientSettings()
        {
            ClientSettings.Default.Save();
        }

        #endregion
    }
}
