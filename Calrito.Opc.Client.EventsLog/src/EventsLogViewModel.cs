namespace Calrito.Opc.Client.EventsLog
{
    #region Namespaces
    using System.Collections.Generic;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.Model.Interfaces;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.UIModel.AdvancedCollections;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Microsoft.Practices.Prism.Commands;
    #endregion

    /// <summary>
    /// Backs the events log document: exposes the events that event items put into the shared
    /// log and pushes the log selection to the project tree and the properties panel.
    /// </summary>
    public class EventsLogViewModel : BaseViewModel, IEventsLogViewModel
    {
        private ProjectStructure _projectStructure;
        private DelegateCommand<object> _deleteCommand;

        public EventsLogViewModel()
        {
            HelpTopicId = "Viewing Events Log";
            Title = "Events Log";
            Name = "EventsLogDocument";
            SelectedLoggedEvents = new List<EventsLogDisplayItem>();
        }

        public IShellViewModel ShellViewModel { get; set; }

        public ProjectStructure ProjectStructure
        {
            get { return _projectStructure; }
            set
            {
                _projectStructure = value;
                OnPropertyChanged("ProjectStructure");
            }
        }

        /// <summary>
        /// The events received, newest first; ProjectStructure must be set before this is bound.
        /// </summary>
        public ObservableQueue<EventsLogDisplayItem> EventsLogCollection
        {
            get { return ProjectStructure.EventsLogList; }
        }

        public List<EventsLogDisplayItem> SelectedLoggedEvents { get; set; }

        /// <summary>
        /// Clears the shared log, so every view bound to it is emptied.
        /// </summary>
        public DelegateCommand<object> DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new DelegateCommand<object>(argument => ProjectStructure.EventsLogList.Clear());
                }
                return _deleteCommand;
            }
        }

        public bool IsViewActive
        {
            get { return ProjectStructure.ActiveWindowTitle == Title; }
        }

        /// <summary>
        /// Makes the events selected in the log the project's selection.
        /// </summary>
        public void ChangeSelectionInProjectStructure()
        {
            ProjectStructure.Select(this, new List<BaseDisplayItem>(SelectedLoggedEvents));
        }

        protected override void OnWindowActivated()
        {
            base.OnWindowActivated();
            ProjectStructure.ActiveWindowTitle = Title;
            // An empty selection leaves the project tree untouched rather than clearing it.
            if (SelectedLoggedEvents.Count > 0)
            {
                ChangeSelectionInProjectStructure();
            }
            ShellViewModel.PropertiesViewModel.ShowPropertiesVisible = SelectedLoggedEvents.Count > 1 ? ShowProperties.EventsLogsList
                : SelectedLoggedEvents.Count == 1 ? ShowProperties.EventLogItem : ShowProperties.None;
        }
    }
}
