/*
 * Declares the project tree view model, with a show-properties command, a read-only selection
 * collection whose contents change, and a settable shell link.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Using Directives

    using System.ComponentModel;
    using Calrito.Opc.Client.UIModel.AdvancedCollections;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Microsoft.Practices.Prism.Commands;

    #endregion

    public interface IProjectViewModel : IViewModel, INotifyPropertyChanged
    {
        DelegateCommand<object> ShowPropertiesCommand { get; }

        ObservableCollectionAdv<BaseDisplayItem> SelectedItems { get; }

        IShellViewModel ShellViewModel { get; set; }
    }
}
