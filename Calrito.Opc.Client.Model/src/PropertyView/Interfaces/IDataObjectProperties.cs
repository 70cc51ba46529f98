namespace Calrito.Opc.Client.Model.PropertyView.Interfaces
{
	using System;
    using Calrito.Opc.Client.Model.Interfaces.Properties;

    /// <summary>
    /// Defines a property management interface.
    /// This interface defines the protocol that's used to manage        
    /// a collection of properties.
    /// </summary>
    public interface IDataObjectProperties
	{
		/// <summary>
		/// An event that is fired when the value of a property declared by the implementing 
		/// class changes.
		/// </summary>
        event Events.SenderTypedEventHandler<IDataObject, PropertyValueChangedEventArgs> PropertyValueChanged;

        /// <summary>
		/// An event that is fired when the enumeration of properties defined by the implementing
		/// class changes.
		/// </summary>
		event Events.SenderTypedEventHandler<IDataObject, EventArgs> PropertyStructureChanged;

        /// <summary>
		/// Gets a value of a property declared by the implementing class.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <returns>The current value of the requested property. If the property does not
		/// exist, <see langword="null"/> is returned.</returns>
		object GetPropertyValue(string name);

		/// <summary>
		/// Sets a value of a property declared by the implementing class.
		/// </summary>
		/// <param name="value">New value for the given property.</param>
		/// <param name="name">The name of the property.</param>
		/// <exception cref="ArgumentNullException">
		/// Trying to set a value to a property with a name that is either 
		/// null or String.Empty.
		/// </exception>
		void SetPropertyValue(object value, string name);        

        /// <summary>
        /// Gets a dictionary containing all the properties and groupings
        /// declared by the class implementing this interface.
        /// </summary>
        IPropertyRoot PropertyStructure { get; }
    }
}
