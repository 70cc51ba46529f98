/*
 * Declares the main window view model. It owns the project structure, the document and tool
 * collections the shell binds to, the properties view model and the busy spinner service. Its
 * commands open the properties, value log and event log views, and the matching read-only flags
 * report which of these are open. OpenProject and CloseProject handle the project.
 * RestoreDocumentsAndTools, NotifyCloseViewFor and SaveClientSettings manage the layout and the
 * settings.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Directives

    using System.Collections.ObjectModel;
    using Microsoft.Practices.Prism.Commands;
    using Services.DialogService;
    using Calrito.Opc.Client.Interfaces.Services;
    using UIModel.MVVM;

    #region Using Directive

    using Calrito.Opc.Client.Model;
    using System.ComponentModel;

    #endregion

    #endregion

    public interface IShellViewModel : IViewModel, INotifyPropertyChanged
    {
        string LastExportCertificateDirectory { get; set; }

        DelegateCommand<object> OpenPropertiesViewCommand { get; }

        DelegateCommand<object> OpenValuesLogViewCommand { get; }

        DelegateCommand<object> OpenEventsLogViewCommand { get; }

        bool IsPropertiesViewOpen { get; }

        bool IsDataChangesViewOpen { get; }

        bool IsEventsViewOpen { get; }

        ProjectStructure ProjectStructure { get; set; }

        ObservableCollection<INotifyPropertyChanged> Documents { get; set; }

        IShell Shell { get; set; }

        ObservableCollection<INotifyPropertyChanged> Tools { get; set; }

        IPropertiesViewModel PropertiesViewModel { get; }

        IBusySpinnerControlService BusySpinnerControlService { get; set; }

        void OpenProject(string filePath);

        bool CloseProject();

        void RestoreDocumentsAndTools();

        void ViewsAreOpenPropertiesChanges();

        void NotifyCloseViewFor(IViewModel viewModel);

        void SaveClientSettings();
    }
}
