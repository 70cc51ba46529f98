using System.ComponentModel;
using System.Windows;

namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// Basic Window View class. This class inherits Window.
    /// </summary>
    public class BaseWindowView :
        Window,
        IView<IViewModel>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the BaseWindowView class.
        /// </summary>
        public BaseWindowView()
        {
            // These apply to every derived window. A derived constructor runs after this one and
            // can override them.
            MaxWidth = 1200;
            MaxHeight = 800;
            WindowStyle = WindowStyle.ToolWindow;

        }

        /// <summary>
        /// Initializes a new instance of the BaseWindowView class.
        /// </summary>
        /// <param name="viewModel">The data context for this view.</param>
        public BaseWindowView(IViewModel viewModel)
            : this()
        {
            // Assigned before subscribing, so the view model is in place when a close request
            // arrives.
            this.ViewModel = viewModel;
            // ATTENTION when call close on the window manually, then the window is closed without cancel confimation dialog
            viewModel.CloseViewRequested += OnCloseRequestedHandler;
        }

        #endregion

        #region Interface implementation

        /// <summary>
        /// Gets or sets the view model of this view.
        /// </summary>
        public IViewModel ViewModel
        {
            get { return this.DataContext as IViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        /// <param name="viewModel">The data context for this view.</param>
        public void SetViewModel(IViewModel viewModel)
        {
            this.DataContext = viewModel;
        }
        #endregion

        #region Events

        #region OnClosing

        /// <summary>
        /// Raises the System.Windows.Window.Closing event.
        /// </summary>
        /// <param name="e">An System.ComponentModel.CancelEventArgs that contains the event data.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // The view model can veto closing, for example when the user refuses to discard
            // unsaved changes. This also runs when the window closes in answer to
            // CloseViewRequested. Without an IViewModel DataContext the window closes unhindered.
            e.Cancel = ViewModel != null && !ViewModel.Close();

            // e.Cancel is set first, so Closing subscribers see the view model's decision.
            base.OnClosing(e);
        }

        #endregion

        #endregion

        #region Private Methods

        #region OnCloseRequestedHandler

        /// <summary>
        /// The method OnCloseRequestedHandler is called after receiving the event close requested.
        /// </summary>
        /// <param name="sender">the sender who is calling this method.</param>
        /// <param name="e">the event data.</param>
        private void OnCloseRequestedHandler(object sender, System.EventArgs e)
        {
            // close the window
            Close();
        }

        #endregion

        #endregion
    }
}
