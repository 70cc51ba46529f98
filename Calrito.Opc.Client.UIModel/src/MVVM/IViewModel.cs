using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Practices.Prism;

namespace Calrito.Opc.Client.UIModel.MVVM
{
    #region enum
    /// <summary>
    /// Possible directions to a tool window
    /// </summary>
    public enum ToolViewDirection
    {
        /// <summary>
        /// None is listed first, so it takes the value 0 and is what default(ToolViewDirection) and
        /// an unassigned field of this type hold. Keep it first so an unset direction never reads
        /// as a real dock position.
        /// </summary>
        None,
        /// <summary>
        /// The members have no explicit values and are numbered by position, Left = 1 through
        /// ContentTop = 9. Inserting or reordering a member renumbers every later one, which
        /// changes the meaning of any value stored or compared as an integer.
        /// </summary>
        Left,
        Right,
        Top,
        Bottom,
        /// <summary>
        /// The Content-prefixed members are separate values from the plain side directions, so
        /// ContentLeft never equals Left. Code that switches on the direction has to handle each of
        /// them on its own.
        /// </summary>
        Content,
        ContentBottom,
        ContentLeft,
        ContentRight,
        ContentTop,
    }
    #endregion

    /// <summary>
    /// Describes a view model that can be edited, validated, closed and has enumeration of its contents
    /// </summary>
    public interface IViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Indicates that the view should be closed.
        /// </summary>
        event System.EventHandler CloseViewRequested;

        /// <summary>
        /// The property has no setter, but the returned List is mutable, so callers can add or
        /// remove IActiveAware elements in place. Each element exposes Prism's IsActive flag and
        /// IsActiveChanged event.
        /// </summary>
        List<IActiveAware> ActiveAwareElements { get; }

        /// <summary>
        /// The name of the target ITarget interface implemented by this ITarget instance
        /// </summary>
        string ViewModelInterfaceName { get; }

        /// <summary>
        /// This property is required so that, in the View, we can bind a command to it.
        /// When the value on the ViewModel is changed it will then notify the Window
        /// so it knows to dialog close
        /// </summary>
        System.Nullable<bool> ShowDialogResult { get; set; }

        /// <summary>
        /// The title of the document window
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// The aktivation (selection) state of the document window.
        /// 
        /// True value indicates document window is activated (selected)
        /// False value indicates otherwise
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// The name of the view model.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The URL to navigate to for help.
        /// </summary>
        string HelpTopicId { get; set; }

        /// <summary>
        /// The help file name
        /// </summary>
        string HelpFileName { get; set; }

        /// <summary>
        /// Indicate whether there has been unsaved changes.
        /// </summary>
        bool HasChanges { get; set; }

        /// <summary>
        /// Object for storing custom data inside the ViewModel, specific to a
        /// className / window type.
        /// 
        /// NOTE: do not use this object to store simple Binding data. Use proper 
        /// MVVM patterns and support Model interruption.
        /// </summary>
        object CustomData { get; }

        /// <summary>
        /// True - if a call to CopyToView is available
        /// False -  if the call to CopyToView should be ignored 
        /// </summary>
        bool CanOpenCopyView { get; }

        /// <summary>
        /// Initializes the contents of the view model.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Begins the edit.
        /// </summary>
        /// <returns>True if edit begin was successful, otherwise false.</returns>
        bool BeginEdit();

        /// <summary>
        /// Cancels the edit.
        /// </summary>
        /// <returns>True if cancel edit was successful, otherwise false.</returns>
        bool CancelEdit();

        /// <summary>
        /// Ends the edit.
        /// </summary>
        /// <returns>True if end edit was successful, otherwise false.</returns>
        bool EndEdit();

        /// <summary>
        /// Closes this instance.
        /// </summary>
        /// <returns>True if closing was successful, otherwise false.</returns>
        bool Close();

        /// <summary>
        /// Request to close this view
        /// </summary>
        void CloseView();

        /// <summary>
        /// Request the close of any associated views / dependent editor
        /// </summary>
        void RequestCloseViews();

        /// <summary>
        /// Fetches the current content of the view model except message states and selection states.
        /// </summary>
        /// <returns>Dictionary holding view model content entries.</returns>
        Dictionary<string, object> GetPersistedContent();

        /// <summary>
        /// Sets the content of the view model. These should be the entries previously received from GetPersistedContent
        /// </summary>
        void SetPersistedContent(Dictionary<string, object> content);

        /// <summary>
        /// Called when the window is activated.
        /// </summary>
        void WindowActivated();

        /// <summary>
        /// Called when the window is opened.
        /// </summary>
        void WindowOpened();

    }
}
