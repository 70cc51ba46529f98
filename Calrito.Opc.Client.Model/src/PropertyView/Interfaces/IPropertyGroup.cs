namespace Calrito.Opc.Client.Model.PropertyView.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes a group of properties.
    /// </summary>
    public interface IPropertyGroup
    {
        /// <summary>
        /// Gets a list of properties within this group.
        /// </summary>
        IList<IPropertyItem> Items { get; }

        /// <summary>
        /// Gets the label of this group.
        /// </summary>
        /// <value>A <see cref="string"/>.</value>
        string Label { get; }
    }
}
