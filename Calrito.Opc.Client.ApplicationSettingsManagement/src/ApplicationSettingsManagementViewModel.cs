namespace Calrito.Opc.Client.ApplicationSettingsManagement
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Collections.ObjectModel;
    using Microsoft.Practices.Prism.Commands;
    using Calrito.Opc.Client.Interfaces.Services.DialogService;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.Services;
    using Calrito.Opc.Client.ApplicationSettingsManagement.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;

    /// <summary>
    /// View model for Application settings dialog
    /// </summary>   
    public class ApplicationSettingsManagementViewModel : BaseViewModel, IApplicationSettingsManagementViewModel
    {
        /// <summary>
        /// Dialog service for showing messages in the view
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// Ok command.
        /// </summary>
        private DelegateCommand<object> _okCommand;

        /// <summary>
        /// Cancel command.
        /// </summary>
        private DelegateCommand<object> _cancelCommand;

        /// <summary>
        /// Apply Changes command.
        /// </summary>
        private DelegateCommand<object> _applyChangesCommand;

        /// <summary>
        /// Reset command.
        /// </summary>
        private DelegateCommand<object> _resetCommand;

        /// <summary>
        /// LogFileTraceMask options.
        /// </summary>
        private ObservableCollection<FlagsEnumValueOption> _logFileTraceMaskOptions;

        /// <summary>
        /// MessageLogTraceMask options.
        /// </summary>
        private ObservableCollection<FlagsEnumValueOption> _messageLogTraceMaskOptions;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ApplicationSettingsManagementViewModel()
        {
            Title = ResSettings.AppSettingsTitleTxt;

            // Edits a clone so that Cancel leaves the live settings untouched; the clone only
            // reaches ApplicationManagement through ApplySettings in OnEndEdit.
            ApplicationSettings = (ApplicationSettings)ApplicationManagement.ApplicationSettings.Clone();
            // Every settings change re-evaluates Ok and Apply, whose enablement depends on Error
            // and HasChanges.
            ApplicationSettings.PropertyChanged += new PropertyChangedEventHandler(AppSettingsChangedEventHandler);

            _logFileTraceMaskOptions = new ObservableCollection<FlagsEnumValueOption>();
            _messageLogTraceMaskOptions = new ObservableCollection<FlagsEnumValueOption>();
            foreach (TraceMasks traceMask in Enum.GetValues(typeof(TraceMasks)))
            {
                // None has no bits of its own and would always test as checked, so it gets no
                // checkbox.
                if (traceMask == TraceMasks.None)
                {
                    continue;
                }
                // All is the union of the other flags, so a checkbox for it would duplicate the
                // individual ones.
                if (traceMask == TraceMasks.All)
                {
                    continue;
                }
                // Exception is left out of both lists, so it can never be switched on from this
                // dialog.
                if (traceMask == TraceMasks.Exception)
                {
                    continue;
                }

                // An option is checked only when every bit of its flag is set in the mask, e.g.
                // mask 0x5 checks flag 0x1 but not flag 0x3.
                FlagsEnumValueOption logFileTraceMaskOption = new FlagsEnumValueOption() { DisplayName = traceMask.ToString(), Value = (int)traceMask, IsChecked = (ApplicationSettings.LogFileTraceMask & traceMask) == traceMask };
                _logFileTraceMaskOptions.Add(logFileTraceMaskOption);
                // The handler is attached after IsChecked is initialised, so building the list
                // does not mark the settings as changed.
                logFileTraceMaskOption.PropertyChanged += new PropertyChangedEventHandler(logFiletraceMaskOption_PropertyChanged);
                FlagsEnumValueOption messageLogTraceMaskOption = new FlagsEnumValueOption() { DisplayName = traceMask.ToString(), Value = (int)traceMask, IsChecked = (ApplicationSettings.MessageLogTraceMask & traceMask) == traceMask };
                _messageLogTraceMaskOptions.Add(messageLogTraceMaskOption);
                messageLogTraceMaskOption.PropertyChanged += new PropertyChangedEventHandler(messageLogTraceMaskOption_PropertyChanged);
            }

            // begin editing
            BeginEdit();
        }

        /// <summary>
        /// Gets or sets Dialog Service
        /// </summary>
        public IDialogService DialogService
        {
            get
            {
                if (_dialogService == null)
                {
                    _dialogService = new DialogService();
                }
                return _dialogService;
            }
            set
            {
                _dialogService = value;
            }
        }

        /// <summary>
        /// Gets or sets Application Settings
        /// </summary>
        public ApplicationSettings ApplicationSettings { get; set; }

        /// <summary>
        /// Gets LogFileTraceMask options
        /// </summary>
        public ObservableCollection<FlagsEnumValueOption> LogFileTraceMaskOptions
        {
            get { return _logFileTraceMaskOptions; }
        }

        /// <summary>
        /// Gets MessageLogTraceMask options
        /// </summary>
        public ObservableCollection<FlagsEnumValueOption> MessageLogTraceMaskOptions
        {
            get { return _messageLogTraceMaskOptions; }
        }

        /// <summary>
        /// Gets Ok command
        /// </summary>
        public DelegateCommand<object> OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new DelegateCommand<object>(ExecuteOkCommand, CanExecuteOkCommand);
                }
                return _okCommand;
            }
        }

        /// <summary>
        /// Execute ok command
        /// </summary>
        /// <param name="argument">parameters</param>
        private void ExecuteOkCommand(object argument)
        {
            // If EndEdit fails, for example because the log folder could not be created, the
            // dialog stays open and keeps the edits.
            if (EndEdit())
            {
                ShowDialogResult = true;
                // Detaches from the clone so that later changes to it no longer drive this closed
                // dialog's commands.
                this.ApplicationSettings.PropertyChanged -= new PropertyChangedEventHandler(AppSettingsChangedEventHandler);

                // close view
                RequestCloseViews();
            }
        }

        /// <summary>
        /// Indicates if ok command can be executed
        /// </summary>
        /// <param name="argument">parameters</param>
        /// <returns>can be executed</returns>
        private bool CanExecuteOkCommand(object argument)
        {
            // Ok stays disabled while the settings report any validation error.
            return string.IsNullOrEmpty(ApplicationSettings.Error);
        }

        /// <summary>
        /// Gets Cancel command
        /// </summary>
        public DelegateCommand<object> CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new DelegateCommand<object>(ExecuteCancelCommand, CanExecuteCancelCommand);
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Execute cancel command
        /// </summary>
        /// <param name="argument">parameters</param>
        private void ExecuteCancelCommand(object argument)
        {
            // close view
            RequestCloseViews();
        }

        /// <summary>
        /// Indicates if cancel command can be executed
        /// </summary>
        /// <param name="argument">parameters</param>
        /// <returns>can be executed</returns>
        private bool CanExecuteCancelCommand(object argument)
        {
            return true;
        }

        /// <summary>
        /// Gets Apply Changes command
        /// </summary>
        public DelegateCommand<object> ApplyChangesCommand
        {
            get
            {
                if (_applyChangesCommand == null)
                {
                    _applyChangesCommand = new DelegateCommand<object>(ExecuteApplyChangesCommand, CanExecuteApplyChangesCommand);
                }
                return _applyChangesCommand;
            }
        }

        /// <summary>
        /// Execute apply changes command
        /// </summary>
        /// <param name="argument">parameters</param>
        private void ExecuteApplyChangesCommand(object argument)
        {
            // A successful apply starts a new edit session straight away, which clears the restart
            // flag so later applies only prompt for new restart-relevant changes.
            if (EndEdit())
            {
                BeginEdit();
            }

            // update command state
            RaiseCanExecuteChangedCommand(ApplyChangesCommand);
        }

        /// <summary>
        /// Indicates if apply changes command can be executed
        /// </summary>
        /// <param name="argument">parameters</param>
        /// <returns>can be executed</returns>
        private bool CanExecuteApplyChangesCommand(object argument)
        {
            // Apply also needs unsaved changes, unlike Ok, which is allowed with no changes.
            return string.IsNullOrEmpty(ApplicationSettings.Error) && HasChanges;
        }


        /// <summary>
        /// Gets ResetAppSettings command
        /// </summary>
        public DelegateCommand<object> ResetCommand
        {
            get
            {
                if (_resetCommand == null)
                {
                    _resetCommand = new DelegateCommand<object>(ExecuteResetCommand, CanExecuteResetCommand);
                }
                return _resetCommand;
            }
        }


        /// <summary>
        /// Execute ResetAppSettings command
        /// </summary>
        /// <param name="argument">command parameters</param>
        private void ExecuteResetCommand(object argument)
        {
            // Anything but an explicit Yes leaves the settings as they are.
            if (DialogResult.Yes != DialogService.ShowMessageBoxConfirmYesNo(ResSettings.ConfirmResetMsg, ResSettings.AppSettingsTitleTxt))
            {
                return;
            }
            ApplicationSettings.ResetSettings();

            foreach (FlagsEnumValueOption traceMask in _logFileTraceMaskOptions)
            {
                // The handler is detached while IsChecked is synced, so each checkbox does not
                // rebuild the mask and set HasChanges.
                traceMask.PropertyChanged -= new PropertyChangedEventHandler(logFiletraceMaskOption_PropertyChanged);
                // Rebuilds the checkboxes from the reset mask, since ResetSettings changes the
                // mask but not the option objects.
                traceMask.IsChecked = ((int)ApplicationSettings.LogFileTraceMask & traceMask.Value) == traceMask.Value;
                traceMask.PropertyChanged += new PropertyChangedEventHandler(logFiletraceMaskOption_PropertyChanged);
            }
            foreach (FlagsEnumValueOption traceMask in _messageLogTraceMaskOptions)
            {
                traceMask.PropertyChanged -= new PropertyChangedEventHandler(messageLogTraceMaskOption_PropertyChanged);
                traceMask.IsChecked = ((int)ApplicationSettings.MessageLogTraceMask & traceMask.Value) == traceMask.Value;
                traceMask.PropertyChanged += new PropertyChangedEventHandler(messageLogTraceMaskOption_PropertyChanged);
            }
        }

        /// <summary>
        /// Indicates if ResetAppSettings command can be executed
        /// </summary>
        /// <param name="argument">command parameters</param>
        /// <returns>can be executed</returns>
        private bool CanExecuteResetCommand(object argument)
        {
            return true;
        }

        /// <summary>
        /// Gets or sets HasChanges flag
        /// </summary>
        public override bool HasChanges
        {
            // The change flag is kept on the settings clone, so setting it here and setting it
            // there have the same effect.
            get { return ApplicationSettings.HasChanges; }
            set { ApplicationSettings.HasChanges = value; }
        }

        /// <summary>
        /// Begin edit operation.
        /// </summary>
        /// <returns>begin edit succeeded</returns>
        protected override bool OnBeginEdit()
        {
            // Starts each edit session with no pending restart notice, so the info message only
            // covers changes made since then.
            ApplicationSettings.HasNeedRestartChanges = false;

            // update command state
            RaiseCanExecuteChangedCommand(ApplyChangesCommand);
            return true;
        }

        /// <summary>
        /// End edit edit operation.
        /// </summary>
        /// <returns>end edit succeeded</returns>
        protected override bool OnEndEdit()
        {
            // Path.GetDirectoryName returns the folder part of the log path, e.g.
            // C:\Logs\client.log gives C:\Logs, which must exist before settings are applied.
            if(!Directory.Exists(Path.GetDirectoryName(ApplicationSettings.LogFileName)))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(ApplicationSettings.LogFileName));
                }
                catch (Exception)
                {
                    // Any failure to create the folder aborts the commit before anything is
                    // applied or saved.
                    DialogService.ShowMessageBoxWarning(ResSettings.FileCannotBeCreatedMsg, ResSettings.AppSettingsTitleTxt);
                    return false;
                }
            }

            // commit changes
            if (ApplicationSettings.HasNeedRestartChanges)
            {
                // show popup message
                DialogService.ShowMessageBoxInfo(ResSettings.ApplyOnAppRestartMsg, ResSettings.AppSettingsTitleTxt);
            }

            // apply changes.
            ApplicationManagement.ApplySettings(ApplicationSettings);

            // save settings
            ApplicationManagement.SaveSettings();

            return true;
        }

        /// <summary>
        /// Cancel edit eperation.
        /// </summary>
        /// <returns>cancel edit succeeded</returns>
        protected override bool OnCancelEdit()
        {
            return true;
        }

        /// <summary>
        /// Confirm user cancel edit.
        /// </summary>
        /// <returns>confirmation</returns>
        protected override bool ConfirmCancelEdit()
        {
            return (DialogResult.Yes == DialogService.ShowMessageBoxConfirmYesNo(ResSettings.ConfirmCancelMsg, ResSettings.AppSettingsTitleTxt));
        }

        /// <summary>
        /// Logfiletrace mask option property changed event handler.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event argument.</param>
        private void logFiletraceMaskOption_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                // The mask is rebuilt from all checked options each time instead of toggling one
                // bit, so the result always matches the checkboxes; Exception, None and All bits
                // are therefore never kept, e.g. checked 0x1 and 0x4 give 0x5.
                uint flgs = 0;
                foreach (FlagsEnumValueOption item in _logFileTraceMaskOptions)
                {
                    if (item.IsChecked)
                    {
                        flgs = flgs | (uint)item.Value;
                    }
                }

                ApplicationSettings.LogFileTraceMask = (TraceMasks)flgs;

                // Set explicitly because writing the mask alone may not mark the clone as changed;
                // the notification refreshes bindings on HasChanges.
                HasChanges = true;
                OnPropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// MessageLogtrace mask option property changed event handler.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event argument.</param>
        private void messageLogTraceMaskOption_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                uint flgs = 0;
                foreach (FlagsEnumValueOption item in _messageLogTraceMaskOptions)
                {
                    if (item.IsChecked)
                    {
                        flgs = flgs | (uint)item.Value;
                    }
                }

                // Same rebuild as for the log file mask, applied to the message log list.
                ApplicationSettings.MessageLogTraceMask = (TraceMasks)flgs;

                HasChanges = true;
                OnPropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Application Settings property changed event handler.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event argument.</param>
        private void AppSettingsChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
                // update commands state
                RaiseCanExecuteChangedCommand(ApplyChangesCommand);
                // Apply alone is refreshed in other places, so Ok is also refreshed here, since it
                // depends on Error as well.
                RaiseCanExecuteChangedCommand(OkCommand);
        }
    }
}
