/*
 * Declares a bindable bar: a name, a visibility flag and a replaceable observable item collection,
 * so bound views follow changes.
 */
namespace Calrito.Opc.Client.Interfaces.Model
{
    #region Using Directives

    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Calrito.Opc.Client.UIModel.MVVM;

    #endregion

    public interface IBarData : INotifyPropertyChanged
    {
        string Name { get; set; }
        bool IsVisible { get; set; }
        
        ObservableCollection<IBarItemData> Items { get; set; }
    }
}
