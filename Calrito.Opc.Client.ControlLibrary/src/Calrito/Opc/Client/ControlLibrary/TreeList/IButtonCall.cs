namespace Calrito.Opc.Client.ControlLibrary.TreeList
{
    /// <summary>
    /// Marks a property whose row in the tree list offers a call button.
    /// </summary>
    public interface IButtonCall
    {
    }
}
