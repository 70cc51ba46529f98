using System.Windows.Controls;

namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// Basic View class. This class inherits UserControl.
    /// </summary>
    public class BaseControlView :
        UserControl,
        IView<IViewModel>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the BaseControlView class.
        /// </summary>
        public BaseControlView()
        {

        }

        /// <summary>
        /// Initializes a new instance of the BaseControlView class.
        /// </summary>
        /// <param name="viewModel">The data context for this view.</param>
        public BaseControlView(IViewModel viewModel)
        {
            // The view model becomes the DataContext, so every binding in this view resolves
            // against it and child elements inherit it.
            this.ViewModel = viewModel;
        }

        #endregion

        #region Interface implementation

        /// <summary>
        /// Gets or sets the view model of this view.
        /// </summary>
        public IViewModel ViewModel
        {
            // Returns null when the DataContext is not an IViewModel, including a context
            // inherited from a parent element.
            get { return this.DataContext as IViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        /// <param name="viewModel">The data context for this view.</param>
        public void SetViewModel(IViewModel viewModel)
        {
            // Has the same effect as assigning ViewModel.
            this.DataContext = viewModel;
        }

        #endregion
    }
}
