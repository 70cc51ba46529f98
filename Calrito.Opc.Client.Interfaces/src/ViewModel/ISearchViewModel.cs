namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Using Directives

    using System.ComponentModel;
    using Calrito.Opc.Client.UIModel.MVVM;

    #endregion

    /// <summary>
    /// The search dialog's view model; its view is keyed by it.
    /// </summary>
    public interface ISearchViewModel : IViewModel, INotifyPropertyChanged
    {
    }
}
