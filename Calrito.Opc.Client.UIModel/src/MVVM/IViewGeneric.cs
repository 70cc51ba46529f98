namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// A view for a view model of the contract T; the container resolves views under this key.
    /// </summary>
    public interface IView<T> : IView where T : IViewModel
    {
    }
}
