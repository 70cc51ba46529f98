using System;
using System.Linq;
using Calrito.Opc.Client.Interfaces.Services.DialogService;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Services
{
    /// <summary>
    /// Implementatrion of IDialog service 
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Wraps WPF message boxes, file dialogs, window display and WinForms help behind
        /// IDialogService.
        /// </summary>
        public DialogService() { }

        /// <summary>
        /// Current widnow which receive an interaction with user. 
        /// </summary>
        System.Windows.Window CurrentWindow
        {
            get
            {
                // Takes the first active window of the application; when none is active the result
                // is null.
                var win = System.Windows.Application.Current.Windows.Cast<System.Windows.Window>().Where(wnd => wnd.IsActive);
                if (win != null && win.Count() > 0)
                {
                    return win.First();
                }
                return null;
            }
        }

        /// <summary>
        /// Show MessageBox with specified parameters
        /// </summary>
        /// <param name="message">string with message</param>
        /// <param name="caption">caption of message box</param>
        /// <param name="buttons">predefined combination of buttons which will be shown on </param>
        /// <param name="icon">MessageBoxImage</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMessageBox(
            string message,
            string caption,
            MessageBoxButton buttons,
            MessageBoxImage icon)
        {
            // Owner is the active window, or none if no window is active; the enums are cast by
            // value, so the service enums must keep the same numeric values as the WPF ones.
            return (DialogResult)System.Windows.MessageBox.Show(CurrentWindow, message, caption, (System.Windows.MessageBoxButton)buttons, (System.Windows.MessageBoxImage)icon);
        }

        /// <summary>
        /// Overload for ShowMessageBox method where message and caption is required.
        /// </summary>
        /// <param name="message">string with message</param>
        /// <param name="caption">message box caption</param>
        /// <param name="buttons">MessageBoxButton</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMessageBox(
            string message,
            string caption,
            MessageBoxButton buttons)
        {
            // These shorter overloads pass no owner window, so the box is not tied to the active
            // window.
            return (DialogResult)System.Windows.MessageBox.Show(message, caption, (System.Windows.MessageBoxButton)buttons);
        }

        /// <summary>
        /// Overload for ShowMessageBox method where only message and caption are required.
        /// </summary>
        /// <param name="message">message which required to show in message box window</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMessageBox(string message, string caption)
        {
            return (DialogResult)System.Windows.MessageBox.Show(message, caption);
        }

        /// <summary>
        /// Overload of ShowMessageBox method which presents Info window with the given caption.
        /// </summary>
        /// <param name="message">string with message which required to be shown</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMessageBoxInfo(string message, string caption)
        {
            // Information, warning, error and confirm helpers all route through the four-argument
            // overload and so get the active window as owner.
            return ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        }


        /// <summary>
        /// Overload of ShowMessageBox method which presents Info window with "Information" caption.
        /// </summary>
        /// <param name="message">string with message which required to be shown</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMessageBoxInfo(string message)
        {
            // Captions "Information", "Warning", "Error" and "Confirmation" are fixed English
            // defaults.
            return ShowMessageBoxInfo(message, "Information");
        }

        /// <summary>
        /// Overload of ShowMessageBox method which presents Warning window with the given caption.
        /// </summary>
        /// <param name="message">string with message which required to be shown</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMessageBoxWarning(string message, string caption)
        {
            return ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Overload of ShowMessageBox method which presents Warning window with "Warning" caption.
        /// </summary>
        /// <param name="message">string with message which required to be shown</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMessageBoxWarning(string message)
        {
            return ShowMessageBoxWarning(message, "Warning");
        }

        /// <summary>
        /// Overload of ShowMessageBox method which presents Error window with the given caption.
        /// </summary>
        /// <param name="message">string with message which required to be shown</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMessageBoxError(string message, string caption)
        {
            return ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Overload of ShowMessageBox method which presents Error window with "Error" caption.
        /// </summary>
        /// <param name="message">string with message which required to be shown</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMessageBoxError(string message)
        {
            return ShowMessageBoxError(message, "Error");
        }


        /// <summary>
        /// Overload of ShowMessageBox method which presents Confirmation window with buttom presets Yes and No.
        /// </summary>
        /// <param name="message">string with message which required to be shown</param>
        /// <returns>DialogResult</returns>        
        public DialogResult ShowMessageBoxConfirmYesNo(string message, string caption)
        {
            return ShowMessageBox(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        /// <summary>
        /// Overload of ShowMessageBox method which presents Confirmation window with buttom presets Yes and No.
        /// </summary>
        /// <param name="message">string with message which required to be shown</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMessageBoxConfirmYesNo(string message)
        {
            return ShowMessageBox(message, "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        /// <summary>
        /// ShowMessageBoxConfirmYesNoCancel
        /// </summary>
        /// <param name="message">string with message which required to be shown</param>
        /// <param name="caption">string with message title</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowMessageBoxConfirmYesNoCancel(string message, string caption)
        {
            return ShowMessageBox(message, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }

        /// <summary>
        /// ShowOpenFileDialog
        /// </summary>
        /// <param name="fileDialogDescriptor">FileDialogDescriptor</param>
        /// <returns>bool</returns>
        public bool ShowOpenFileDialog(FileDialogDescriptor fileDialogDescriptor)
        {
            // Dialog settings come from the descriptor and the chosen names are written back into
            // it.
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                FileName = fileDialogDescriptor.FileName,
                Filter = fileDialogDescriptor.Filter,
                DefaultExt = fileDialogDescriptor.DefaultExt,
                FilterIndex = fileDialogDescriptor.FilterIndex,
                InitialDirectory = fileDialogDescriptor.InitialDirectory,
                Multiselect = fileDialogDescriptor.Multiselect,
                Title = fileDialogDescriptor.Title
            };

            // ShowDialog returns a nullable bool; .Value assumes it is set, and a cancelled dialog
            // gives false.
            bool returnResult = openFileDialog.ShowDialog().Value;

            if (returnResult)
            {
                // Descriptor fields are only overwritten on success, so a cancel keeps the
                // caller's original values.
                fileDialogDescriptor.FileNames = openFileDialog.FileNames;
                fileDialogDescriptor.FileName = openFileDialog.FileName;
            }

            return returnResult;
        }

        /// <summary>
        /// ShowSaveFileDialog
        /// </summary>
        /// <param name="fileDialogDescriptor">FileDialogDescriptor</param>
        /// <returns>bool</returns>
        public bool ShowSaveFileDialog(FileDialogDescriptor fileDialogDescriptor)
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = fileDialogDescriptor.FileName,
                DefaultExt = fileDialogDescriptor.DefaultExt, // Default file extension
                Filter = fileDialogDescriptor.Filter,// Filter files by extension 
                FilterIndex = fileDialogDescriptor.FilterIndex,
                InitialDirectory = fileDialogDescriptor.InitialDirectory,
                Title = fileDialogDescriptor.Title
            };

            // Same pattern as the open dialog, but only a single FileName is returned.
            bool returnResult = saveFileDialog.ShowDialog().Value;

            if (returnResult)
            {
                fileDialogDescriptor.FileName = saveFileDialog.FileName;
            }

            return returnResult;
        }

        /// <summary>
        /// Register Window and show it.
        /// </summary>
        /// <param name="view">View object</param>
        /// <param name="isModal">shows dialog window modaly or set it as main</param>
        public bool ShowView(IView view, bool isModal)
        {
            //get window if object is window
            var windowObj = (view as System.Windows.Window);
            // Only views that are WPF windows are shown; any other view returns false without
            // displaying.
            if (windowObj != null)
            {
                // Owner is set before showing so the new window stays above the active one.
                windowObj.Owner = CurrentWindow;
                if (isModal)
                {
                    windowObj.ShowDialog();
                }
                else
                {
                    windowObj.Show();
                    windowObj.Focus();
                    windowObj.Activate();          
                }
                

                // For a non-modal window this reads the result right after Show, before the user
                // can respond.
                return view.ViewModel.ShowDialogResult ?? false;
            }
            return false;
        }

        /// <summary>
        /// Help
        /// </summary>
        /// <param name="url">chm file path</param>
        /// <param name="helpNavigator">HelpNavigator</param>
        public void ShowHelp(string url, System.Windows.Forms.HelpNavigator helpNavigator)
        {
            // A null parent means the help window is not owned by any form.
            System.Windows.Forms.Help.ShowHelp(null, url, helpNavigator);
        }

        /// <summary>
        /// ShowHelp
        /// </summary>
        /// <param name="url">chm file path</param>
        /// <param name="helpNavigator">HelpNavigator</param>
        /// <param name="topicIdKey">topic key</param>
        public void ShowHelp(string url, System.Windows.Forms.HelpNavigator helpNavigator, string topicIdKey)
        {
            System.Windows.Forms.Help.ShowHelp(null, url, helpNavigator, topicIdKey);
        }
    }
}
