namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Using Directives

    using System.ComponentModel;
    using Calrito.Opc.Client.UIModel.MVVM;

    #endregion

    /// <summary>
    /// The values log's view model; the container and its view are keyed by it.
    /// </summary>
    public interface IValuesLogViewModel : IViewModel, INotifyPropertyChanged
    {
    }
}
