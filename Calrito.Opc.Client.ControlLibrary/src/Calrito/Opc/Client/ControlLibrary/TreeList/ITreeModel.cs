using System.Collections;
using System.Collections.Generic;

namespace Calrito.Opc.Client.ControlLibrary.TreeList
{
    /// <summary>
    /// Items are untyped objects, so implementations decide what a parent can be.
    /// </summary>
    public interface ITreeModel
    {
        //Returns the children of "parent".
        IEnumerable GetChildren(object parent);

        //Specifies if the item has children.
        bool HasChildren(object parent);
    }
}
