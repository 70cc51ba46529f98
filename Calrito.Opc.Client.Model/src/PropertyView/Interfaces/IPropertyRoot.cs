namespace Calrito.Opc.Client.Model.PropertyView.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// This is the base structure of the properties view. All other groups and hierarchies are built
    /// from this instance.
    /// </summary>
    public interface IPropertyRoot
    {
        /// <summary>
        /// Gets a collection of all the property groups and agrregates
        /// related to the current run-time object. A property collection
        /// defines the structure of the <c>PropertyGrid</c>.
        /// </summary>
        IList<IPropertyGroup> Groups { get; }        
    }
}
