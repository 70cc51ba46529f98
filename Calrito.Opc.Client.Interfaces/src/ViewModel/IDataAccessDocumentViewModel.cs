/*
 * Declares a data access document view model that exposes delete, read and stop-logging commands,
 * each taking an untyped parameter.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Directives
        using Microsoft.Practices.Prism.Commands;
        using Calrito.Opc.Client.UIModel.MVVM;
        using System.ComponentModel;
    #endregion
   

    public interface IDataAccessDocumentViewModel : IViewModel, INotifyPropertyChanged
        {
            DelegateCommand<object> DeleteCommand { get; }
            DelegateCommand<object> ReadCommand { get; }
            DelegateCommand<object> StopLogValuesCommand { get; }

        }
}
