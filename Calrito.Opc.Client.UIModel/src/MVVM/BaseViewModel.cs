using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// This viewmodel class should be implemeneted by all viewmodel. 
    /// This class inherits NotifyPropertyChangedObject and will be inherited by each viewmodel.
    /// </summary>
    public class BaseViewModel :
        NotifyPropertyChangedObject,
        IViewModel,
        System.ComponentModel.INotifyPropertyChanged
    {
        #region Member

        #region IsInEditMode

        /// <summary>
        /// Set only from the results of OnBeginEdit, OnCancelEdit and OnEndEdit. Each hook returns
        /// true on success, and the flag takes the negated result, so a failed cancel or commit
        /// leaves the view model in edit mode.
        /// </summary>
        bool _isInEditMode = false;

        #endregion

        #region ImageSource

        /// <summary>
        /// Content of ImageSource which can be serialized.
        /// </summary>
        public string ImageSource { get; set; }

        #endregion ImageSource

        #region Description

        string _description = null;

        #endregion

        #region IsSelected

        bool _isSelected;

        #endregion

        #region Name

        string _name;

        #endregion

        #region IsFocused

        string _activeContext;

        #endregion

        #endregion

        #region Public member

        #region ActiveAwareElements

        /// <summary>
        /// The active aware elements of this view model.
        /// </summary>
        public List<IActiveAware> ActiveAwareElements { get; private set; }

        #endregion ActiveAwareElements

        #region ViewModelInterfaceName

        /// <summary>
        /// Content of ViewModelInterfaceName which can be serialized.
        /// </summary>
        public string ViewModelInterfaceName { get; private set; }

        #endregion

        #region ShowDialogResult

        /// <summary>
        /// When ShowDialog from ViewModelBase class will be called, ShowDialogResult saves the returned value.
        /// </summary>
        public bool? ShowDialogResult { get; set; }

        #endregion

        #region Title

        string _title = string.Empty;

        #endregion

        #region HelpTopicId

        /// <summary>
        /// Default help topic used until a view model assigns its own.
        /// </summary>
        string _helpTopicId = "Welcome";

        #endregion

        #region HelpFileName

        string _helpFileName = string.Empty;

        #endregion

        #region HasChanges

        /// <summary>
        /// True when the view model holds unsaved changes.
        /// </summary>
        public virtual bool HasChanges { get; set; }

        #endregion

        #region CustomData

        /// <summary>
        /// Used to add any type of data to the view
        /// </summary>
        public object CustomData { get; protected set; }

        public bool CanOpenCopyView { get; protected set; }

        #endregion

        #endregion

        #region Static member

        #region PropertiesKey

        /// <summary>
        /// Key used for serializing and deserializing the properties.
        /// </summary>
        public static readonly string PropertiesKey = "Properties";

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ViewModelBase class. This constructor is only internally.
        /// </summary>
        public BaseViewModel()
        {
            // Created before the interface scan because the scan can return early.
            this.ActiveAwareElements = new List<IActiveAware>();

            // Records the first implemented interface that derives from IViewModel, excluding
            // IViewModel itself. If several qualify, whichever GetInterfaces lists first wins. If
            // none qualify, ViewModelInterfaceName stays null.
            var interfaces = this.GetType().GetInterfaces();
            foreach (var interf in interfaces)
            {
                if (interf != typeof(IViewModel) && typeof(IViewModel).IsAssignableFrom(interf))
                {
                    this.ViewModelInterfaceName = interf.AssemblyQualifiedName;
                    return;
                }
            }

        }

        #endregion

        #region Events

        /// <summary>
        /// Called when the ViewModel requests to close its View(s).
        /// </summary>
        public event EventHandler CloseViewRequested;

        #endregion

        #region Protected Member

        #region OnCloseViewRequested

        /// <summary>
        /// When CloseViewRequested event is subscribed OnCloseViewRequested will be called.
        /// </summary>
        /// <param name="e">never uses</param>
        protected virtual void OnCloseViewRequested(EventArgs e)
        {
            // With no subscribers the event field is null, and invoking it would throw.
            if (CloseViewRequested != null)
            {
                CloseViewRequested.Invoke(this, e);
            }
        }

        #endregion OnCloseViewRequested

        #region OnViewClosed

        /// <summary>
        /// Handle here the closing of a view.
        /// </summary>
        protected virtual void OnViewClosed()
        {
        }

        #endregion OnViewClosed

        #region OnWindowActivated

        /// <summary>
        /// Handle here the activation of a window.
        /// </summary>
        protected virtual void OnWindowActivated()
        {
        }

        #endregion OnWindowActivated

        #region OnWindowOpened

        /// <summary>
        /// Handle here the opening of a window.
        /// </summary>
        protected virtual void OnWindowOpened()
        {
        }

        #endregion OnWindowOpened

        #endregion

        #region Public member

        #region Initialize

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        public virtual void Initialize()
        {
        }

        #endregion Initialize

        #region BeginEdit

        /// <summary>
        /// For creation a new model object.
        /// </summary>
        /// <returns>true, when begin edit mode is possible</returns>
        public bool BeginEdit()
        {
            // Re-entry is refused with false. HasChanges is cleared first, so a new edit session
            // starts with no pending changes.
            if (!this._isInEditMode)
            {
                this.HasChanges = false;

                // The derived class decides whether edit mode is entered. The base OnBeginEdit
                // returns false, so nothing enters edit mode unless it is overridden.
                _isInEditMode = this.OnBeginEdit();

                return _isInEditMode;
            }
            return false;
        }

        #endregion BeginEdit

        #region CancelEdit

        /// <summary>
        /// Cancel edit action.
        /// </summary>
        public bool CancelEdit()
        {
            // With no pending changes there is nothing to confirm, so this reports success
            // whatever OnCancelEdit returns. The edit flag still follows that result.
            if (!this.HasChanges)
            {
                this._isInEditMode = !this.OnCancelEdit();
                return true;
            }
            else if (this._isInEditMode && this.HasChanges && this.ConfirmCancelEdit())
            {
                // Reached only in edit mode with changes, and only after ConfirmCancelEdit agreed.
                // A refused confirmation falls through to false.
                this._isInEditMode = !this.OnCancelEdit();

                // Changes count as discarded only when the cancel succeeded. On failure both edit
                // mode and HasChanges stay true.
                this.HasChanges = this._isInEditMode;

                return !this._isInEditMode;
            }

            return false;
        }

        #endregion CancelEdit

        #region EndEdit

        /// <summary>
        /// End the edit mode.
        /// </summary>
        public bool EndEdit()
        {
            // Commits only while editing with changes. When OnEndEdit succeeds, edit mode ends and
            // HasChanges is cleared.
            if (this._isInEditMode && this.HasChanges)
            {
                this._isInEditMode = !this.OnEndEdit();
                this.HasChanges = this._isInEditMode;

                return !this._isInEditMode;
            }

            // Outside edit mode, or without changes, ending an edit is handled as a cancel and
            // always reports true.
            this._isInEditMode = !this.OnCancelEdit();

            return true;
        }

        #endregion EndEdit

        #region CloseView

        /// <summary>
        /// Handle here the closing of a view
        /// </summary>
        public void CloseView()
        {
            // OnViewClosed runs before subscribers hear the request. A BaseWindowView subscriber
            // then closes its window, whose OnClosing calls Close, which can run OnViewClosed a
            // second time.
            OnViewClosed();
            OnCloseViewRequested(new EventArgs());
        }

        #endregion

        #region Close

        /// <summary>
        /// Closing the view. This handle also the edit mode process, when there are unsaved changes.
        /// </summary>
        public bool Close()
        {
            var close = false;

            // In edit mode, closing depends on CancelEdit, which may ask for confirmation. Outside
            // edit mode, closing is always allowed.
            if (this._isInEditMode && this.CancelEdit())
            {
                close = true;
            }
            else
            {
                close = !this._isInEditMode;
            }

            if (close)
            {
                // Runs only when the close is allowed. Callers such as BaseWindowView.OnClosing
                // use the return value to cancel the close.
                this.OnViewClosed();
            }

            return close;
        }

        #endregion Close

        #region RequestCloseViews

        /// <summary>
        /// Request closing the view.
        /// </summary>
        public void RequestCloseViews()
        {
            // Unlike CloseView, this skips OnViewClosed and leaves the decision to the view's own
            // close handling.
            OnCloseViewRequested(new EventArgs());
        }

        #endregion

        #region GetPersistedContent

        /// <summary>
        /// returns the persisted content
        /// </summary>
        public virtual Dictionary<string, object> GetPersistedContent()
        {
            // null means there is nothing to persist.
            return null;
        }

        #endregion GetPersistedContent

        #region SetPersistedContent

        /// <summary>
        /// Sets the persisted content.
        /// </summary>
        /// <param name="content">The content.</param>
        public virtual void SetPersistedContent(Dictionary<string, object> content)
        {

        }

        #endregion SetPersistedContent

        #region RaiseCanExecuteChangedCommand

        /// <summary>
        /// calling CanExecute from ICommand
        /// </summary>
        /// <param name="cmdIn"></param>
        protected void RaiseCanExecuteChangedCommand(ICommand cmdIn)
        {
            // Only Prism DelegateCommandBase commands can be told to re-query CanExecute. A null
            // command or any other ICommand is ignored without error.
            var cmd = cmdIn as DelegateCommandBase;
            if (cmd != null)
            {
                cmd.RaiseCanExecuteChanged();
            }
        }

        #endregion RaiseCanExecuteChangedCommand

        #region HandleViewActivated

        /// <summary>
        /// Overwrite this method if you need to catch bringing a view into the foreground. 
        /// </summary>
        public virtual void HandleViewActivated()
        {

        }

        #endregion

        #region WindowActivated

        /// <summary>
        /// Interface method to call OnWindowActivated
        /// </summary>
        public void WindowActivated()
        {
            OnWindowActivated();
        }

        #endregion WindowActivated

        #region WindowOpened

        /// <summary>
        /// Interface method to call OnWindowOpened
        /// </summary>
        public void WindowOpened()
        {
            OnWindowOpened();
        }

        #endregion WindowOpened

        #endregion

        #region Protected member

        #region OnBeginEdit

        /// <summary>
        /// Return true to enter edit mode.
        /// </summary>
        protected virtual bool OnBeginEdit()
        {
            return false;
        }

        #endregion OnBeginEdit

        #region OnCancelEdit

        /// <summary>
        /// Return true when the cancel succeeded. Returning false keeps edit mode on.
        /// </summary>
        protected virtual bool OnCancelEdit()
        {
            return false;
        }

        #endregion OnCancelEdit

        #region OnEndEdit

        /// <summary>
        /// Return true when the changes were committed. Returning false keeps edit mode and
        /// HasChanges set.
        /// </summary>
        protected virtual bool OnEndEdit()
        {

            return false;
        }

        #endregion OnEndEdit

        #region ConfirmCancelEdit

        /// <summary>
        /// Return false to stop pending changes from being discarded. Called only in edit mode with
        /// changes.
        /// </summary>
        protected virtual bool ConfirmCancelEdit()
        {
            return true;
        }

        #endregion ConfirmCancelEdit

        #endregion

        #region Title

        /// <summary>
        /// Title for a view
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    this.OnPropertyChanged("Title");
                }
            }
        }

        #endregion Title

        #region HelpTopicId

        /// <summary>
        /// Id of help page for the help system to show
        /// </summary>
        public string HelpTopicId
        {
            get
            {
                return _helpTopicId;
            }

            set
            {
                if (_helpTopicId != value)
                {
                    _helpTopicId = value;
                    this.OnPropertyChanged("HelpTopicId");
                }
            }

        }

        #endregion HelpTopicId

        #region HelpFileName

        /// <summary>
        /// The chm file to be displayed
        /// </summary>
        public string HelpFileName
        {
            get
            {
                return _helpFileName;
            }

            set
            {
                if (_helpFileName != value)
                {
                    _helpFileName = value;
                    this.OnPropertyChanged("HelpFileName");
                }
            }

        }

        #endregion HelpFileName 

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                this._isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");

                }
            }
        }
    }
}
