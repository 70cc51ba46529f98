/*
 * Declares a bar entry with display text and a tooltip; it raises PropertyChanged so bound views
 * refresh when either changes.
 */
namespace Calrito.Opc.Client.Interfaces.Model
{
    #region Using Directives

    using System.ComponentModel;
    using Calrito.Opc.Client.UIModel.MVVM;

    #endregion

    public interface IBarItemData : INotifyPropertyChanged
    {
        string Text { get; set; }
        string ToolTip { get; set; }
    }
}
