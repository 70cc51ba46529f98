/*
 * Lets view models show message boxes, file dialogs, views and help through an interface instead
 * of calling UI classes directly. Message box calls return this namespace's DialogResult, and the
 * file dialog calls take a FileDialogDescriptor and return a bool.
 */
namespace Calrito.Opc.Client.Interfaces.Services.DialogService
{
    #region Using Directives
    using System.Windows.Forms;

    using Calrito.Opc.Client.UIModel.MVVM;
    #endregion

    /// <summary>
    /// Values match Windows Forms' MessageBoxButtons, so a numeric cast maps each member to its
    /// same-named counterpart.
    /// </summary>
    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
        AbortRetryIgnore = 2,
        YesNoCancel = 3,
        YesNo = 4,
        RetryCancel = 5
    }

    /// <summary>
    /// Declared in this namespace, this type takes precedence here over the Windows Forms
    /// DialogResult from the using directive.
    /// </summary>
    public enum DialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }

    /// <summary>
    /// Aliases share values, such as Error, Hand and Stop at 16, so they compare equal.
    /// </summary>
    public enum MessageBoxImage
    {
        None = 0,
        Error = 16,
        Hand = 16,
        Stop = 16,
        Warning = 48,
        Exclamation = 48,
        Question = 32,
        Information = 64,
        Asterisk = 64
    }

    public interface IDialogService
    {
        DialogResult ShowMessageBoxInfo(string message, string caption);

        DialogResult ShowMessageBoxInfo(string message);

        DialogResult ShowMessageBoxWarning(string message, string caption);

        DialogResult ShowMessageBoxWarning(string message);

        DialogResult ShowMessageBoxError(string message, string caption);

        DialogResult ShowMessageBoxError(string message);

        DialogResult ShowMessageBoxConfirmYesNo(string message, string caption);

        DialogResult ShowMessageBoxConfirmYesNo(string message);

        DialogResult ShowMessageBoxConfirmYesNoCancel(string message, string caption);

        bool ShowOpenFileDialog(FileDialogDescriptor fileDialogDescriptor);

        bool ShowSaveFileDialog(FileDialogDescriptor fileDialogDescriptor);

        bool ShowView(IView view, bool isModal);

        void ShowHelp(string url, HelpNavigator helpNavigator);
        void ShowHelp(string url, HelpNavigator helpNavigator, string topicIdKey);
    }
}
