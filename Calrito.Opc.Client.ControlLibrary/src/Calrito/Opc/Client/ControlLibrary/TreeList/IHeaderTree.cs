namespace Calrito.Opc.Client.ControlLibrary.TreeList
{
    /// <summary>
    /// Marks a property whose row in the tree list is a title row above a tree.
    /// </summary>
    public interface IHeaderTree
    {
    }
}
