/*
 * Declares the shell window contract for opening a view model in a pane, closing it, activating
 * the first document and showing a data type node picker.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    #region Directives


    using UIModel.MVVM;

    #endregion

    public enum ViewsPaneLocation
    {
        Left,
        Right,
        Bottom,
        Middle
    }

    public interface IShell
    {
        void ActivateFirstDocument();

        void Open(IViewModel viewModel, ViewsPaneLocation paneLocation, bool isActive);

        void Close(IViewModel viewModel);

        INodeIdPickerViewModel ShowNodeIdPickerForDataType();
    }
}
