namespace Calrito.Opc.Client.EventsLog
{
    using System.Linq;
    using System.Windows.Controls;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.UIModel.MVVM;

    /// <summary>
    /// The events log document: the events received, newest first. The shell sets its view model.
    /// </summary>
    public partial class EventsLogView : BaseControlView, IView<IEventsLogViewModel>
    {
        public EventsLogView()
        {
            InitializeComponent();
        }

        private void EventsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the active window hands its selection to the project, as in the values log.
            EventsLogViewModel viewModel = ViewModel as EventsLogViewModel;
            if (viewModel != null && viewModel.IsViewActive)
            {
                viewModel.SelectedLoggedEvents = EventsList.SelectedItems.Cast<EventsLogDisplayItem>().ToList();
                viewModel.ChangeSelectionInProjectStructure();
            }
        }
    }
}
