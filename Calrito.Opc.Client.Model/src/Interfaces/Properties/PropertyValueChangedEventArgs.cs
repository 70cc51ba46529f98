namespace Calrito.Opc.Client.Model.Interfaces.Properties
{
    using System;

    /// <summary>
    /// Describes the event arguments passed with the <see cref="IDataObjectProperties.PropertyValueChanged"/> event.
    /// </summary>
    public class PropertyValueChangedEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Name of the property.
        /// </summary>
        protected string _name;
        #endregion Fields

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValueChangedEventArgs"/> class.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        public PropertyValueChangedEventArgs(string name)
        {
            // The name is stored exactly as passed in, with no check for null or empty.
            this._name = name;
        }
        #endregion Constructors and Destructors

        #region Properties
        /// <summary>
        /// Gets the name of the property for which the value has changed.
        /// </summary>
        /// <value>The name of the property.</value>
        public string Name
        {
            get { return this._name; }
        }
        #endregion Properties
    }
}
