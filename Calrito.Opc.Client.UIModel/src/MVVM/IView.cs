namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// A view for a ViewModelBase
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// Gets the view model of this view (if there is one)
        /// </summary>
        IViewModel ViewModel { get; }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        /// <param name="viewModel"></param>
        void SetViewModel(IViewModel viewModel);
    }
}
