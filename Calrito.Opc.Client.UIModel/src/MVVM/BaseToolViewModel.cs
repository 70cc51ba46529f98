namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// Base Tool View Model class
    /// </summary>
    public class BaseToolViewModel :
        BaseViewModel
    {
        /// <summary>
        /// Create a new instance of the <see cref="BaseToolViewModel"/> class.
        /// </summary>
        public BaseToolViewModel()
        {
        }
    }
}
