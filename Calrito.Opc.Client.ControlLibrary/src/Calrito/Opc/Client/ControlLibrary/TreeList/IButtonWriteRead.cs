namespace Calrito.Opc.Client.ControlLibrary.TreeList
{
    /// <summary>
    /// Marks a property whose editor in the tree list offers write and read buttons.
    /// </summary>
    public interface IButtonWriteRead
    {
    }
}
