namespace Calrito.Opc.Client.Model.PropertyView.Interfaces
{
	using System;
	using System.Collections.Generic;    
    using Calrito.Opc.Client.Model.PropertyView.Implementation;

    /// <summary>
    /// Describes the standard features of a property (usually exposed by 
    /// implementated of the <c>IDataObjectProperties</c> interface). 
    /// </summary>
    public interface IPropertyItem
    {
        /// <summary>
		/// Gets a list of choices for this property.
		/// </summary>
		/// <value>A collection of <see cref="PropertyChoice"/>s.</value>
		IList<PropertyChoice> Choices { get; }

        /// <summary>
        /// Gets a description for this property.
        /// </summary>
        /// <value>A <see cref="string"/>.</value>
        string Description { get; }

        /// <summary>
        /// Gets a value indicating whether the property's value can be changed.
        /// </summary>
        /// <value>
        /// <c>true</c> if the property can be changed; otherwise, <c>false</c>.
        /// </value>
        bool IsWritable { get; }

        /// <summary>
        /// Gets the label for this property.
        /// </summary>
        /// <value>A <see cref="string"/>.</value>
        string Label { get; }

        /// <summary>
        /// Gets the actual name of the property within its object model.
        /// </summary>
        /// <value>A <see cref="string"/>.</value>
        string Name { get; }

        /// <summary>
        /// Show TreeViewList if property is array or not
        /// </summary>
        bool ShowTreeList { get; }

        /// <summary>
        /// Height of list box if is for array longer.
        /// </summary>
        int HeightValue { get; }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        /// <value>The <see cref="Type"/>.</value>
        Type Type { get; }
    }
}
