namespace Calrito.Opc.Client.ConfigurationBrowse.BrowseOptions
{
  using Microsoft.Practices.Prism.Commands;
  using Calrito.Opc.Client.ConfigurationBrowse.Resources;
  using Calrito.Opc.Client.Interfaces.ViewModel;
  using Calrito.Opc.Client.Model.Project;
  using Calrito.Opc.Client.UIModel.MVVM;
  using Calrito.Opc.Ua.Client;
  using System;

  /// <summary>
  /// This class represents the browse options View Model for modularity.
  /// </summary>
  public class BrowseOptionsViewModel : BaseViewModel, IBrowseOptionsViewModel
  {
    /// <summary>
    /// This holds the backup for the browse options.
    /// </summary>
    private BrowseOptionDisplayItem _backupBrowseOption;

    /// <summary>
    /// This holds a boolean value
    /// to identify whether user has pressed Ok button or not.
    /// </summary>
    private bool _isOkPressed;

    /// <summary>
    /// This BrowseOptionDisplayItem object.
    /// </summary>
    private BrowseOptionDisplayItem _browseOptionDisplayItem;

    /// <summary>
    /// This delegate command calls on Ok button clik.
    /// </summary>
    private DelegateCommand<object> _okCommand;

    /// <summary>
    /// This delegate command calls on cancel button click.
    /// </summary>
    private DelegateCommand<object> _cancelCommand;

    /// <summary>
    /// This delegate command calls on default button click.
    /// </summary>
    private DelegateCommand<object> _defaultCommand;

    /// <summary>
    /// Creates an instance of <see cref="BrowseOptionsViewModel" /> class.
    /// </summary>
    public BrowseOptionsViewModel()
      : base()
    {
      this.Title = ResConfigurationBrowse.BrowseOptionsViewTitle;
      this.BrowseOptionDisplayItem = new BrowseOptionDisplayItem();
    }

    /// <summary>
    /// This property is used to identify whether user has cancelled the dialog or not.
    /// </summary>
    public bool WasCancelled { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="ClientSession"/>.
    /// </summary>
    public ClientSession Session
    {
      get;
      set;
    }

    /// <summary>
    /// This property is used for getting or setting the browse options.
    /// </summary>
    public BrowseOptionDisplayItem BrowseOptionDisplayItem
    {
      get { return _browseOptionDisplayItem; }
      set
      {
        if (_browseOptionDisplayItem != value)
        {
          // Any replacement of the options object marks the view model dirty, even if its contents
          // are the same.
          this.HasChanges = true;
          _browseOptionDisplayItem = value;
          this.OnPropertyChanged("BrowseOptionDisplayItem");
        }
      }
    }

    /// <summary>
    /// This property returns OK Command instance.
    /// </summary>
    public DelegateCommand<object> OkCommand
    {
      get
      {
        if (_okCommand == null)
        {
          // The command is created lazily on first access, so every binding shares one instance.
          _okCommand = new DelegateCommand<object>(this.ExecuteOkCommand, this.CanExecuteOkCommand);
        }

        return _okCommand;
      }
    }

    /// <summary>
    /// This property returns Refresh Command instance.
    /// </summary>
    public DelegateCommand<object> RefreshCommand { get; set; }

    /// <summary>
    /// This method will be called when <see cref="OkCommand"/>
    /// execution happens.
    /// </summary>
    /// <param name="argument">argument for this command</param>
    private void ExecuteOkCommand(object argument)
    {
      // _isOkPressed is never reset here, so a later cancel on the same instance skips the refresh
      // in OnCancelEdit.
      this.WasCancelled = false;
      _isOkPressed = true;
      this.RequestCloseViews();
    }

    /// <summary>
    /// This method provides an Authority to Execute Command or not.
    /// </summary>
    /// <param name="argument">argument for this command</param>
    /// <returns>gets its the eligible to execute or not.</returns>
    private bool CanExecuteOkCommand(object argument)
    {
      return true;
    }

    /// <summary>
    /// This property returns Cancel instance.
    /// </summary>
    public DelegateCommand<object> CancelCommand
    {
      get
      {
        if (_cancelCommand == null)
        {
          _cancelCommand = new DelegateCommand<object>(this.ExecuteCancelCommand, this.CanExecuteCancelCommand);
        }

        return _cancelCommand;
      }
    }

    /// <summary>
    /// This method will be called when <see cref="CancelCommand"/>
    /// execution happens.
    /// </summary>
    /// <param name="argument">argument for this command</param>
    private void ExecuteCancelCommand(object argument)
    {
      this.WasCancelled = true;
      // OnCancelEdit runs before the close request, so the property refresh reaches the bindings
      // while the view is still open.
      this.OnCancelEdit();
      this.RequestCloseViews();
    }

    /// <summary>
    /// This method provides an Authority to Execute Command or not.
    /// </summary>
    /// <param name="argument">argument for this command</param>
    /// <returns>gets its the eligible to execute or not.</returns>
    private bool CanExecuteCancelCommand(object argument)
    {
      return true;
    }

    /// <summary>
    /// This property returns Default instance.
    /// </summary>
    public DelegateCommand<object> DefaultCommand
    {
      get
      {
        if (_defaultCommand == null)
        {
          _defaultCommand = new DelegateCommand<object>(this.ExecuteDefaultCommand, this.CanExecuteDefaultCommand);
        }

        return _defaultCommand;
      }
    }

    /// <summary>
    /// This method will be called when <see cref="DefaultCommand"/>
    /// execution happens.
    /// </summary>
    /// <param name="argument">argument for this command</param>
    private void ExecuteDefaultCommand(object argument)
    {
      // Without a session the defaults cannot be rebuilt, so the command quietly does nothing.
      if (this.Session != null)
      {
        // Defaults come from a fresh BrowseDescriptionEx applied to the current options object in
        // place, without replacing the instance, so HasChanges stays untouched.
        this.BrowseOptionDisplayItem.Initialize(this.Session, new BrowseDescriptionEx());
      }
    }

    /// <summary>
    /// This method provides an Authority to Execute Command or not.
    /// </summary>
    /// <param name="argument">argument for this command</param>
    /// <returns>gets its the eligible to execute or not.</returns>
    private bool CanExecuteDefaultCommand(object argument)
    {
      return true;
    }

    /// <summary>
    /// This method will be called when the edit begins
    /// and makes sure the backup and the current
    /// browse options exist.
    /// </summary>
    /// <returns>returns Boolean value</returns>
    protected override bool OnBeginEdit()
    {
      // The backup is only created here and never filled from the current options in this class.
      if (_backupBrowseOption == null)
      {
        _backupBrowseOption = new BrowseOptionDisplayItem();
      }

      if (_browseOptionDisplayItem == null)
      {
        // The backing field is assigned directly, which bypasses the setter and raises no change
        // notification or HasChanges.
        _browseOptionDisplayItem = new BrowseOptionDisplayItem();
      }

      return true;
    }

    /// <summary>
    /// This method is called when user cancels the changes.
    /// </summary>
    /// <returns>returns a boolean value</returns>
    protected override bool OnCancelEdit()
    {
      if (!_isOkPressed)
      {
        // This only raises a change notification for the same object and does not restore any
        // earlier values.
        this.OnPropertyChanged("BrowseOptionDisplayItem");
      }

      return true;
    }
  }
}
