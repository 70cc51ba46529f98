/*
 * Links the IDataObject and IDataObjectProperties contracts to a small set of virtual hooks.
 * PropertyStructure calls BuildPropertyStructure on every access, so each get returns a newly
 * built root, or null unless a subclass overrides it. GetPropertyValue and SetPropertyValue
 * forward to the protected ReadPropertyValue and WritePropertyValue, whose defaults return null
 * and false. PropertyValueChanged and PropertyStructureChanged are raised only through their On
 * methods.
 */
using System;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Client.Model.Interfaces.Properties;
using static Calrito.Opc.Client.Model.Events;

namespace Calrito.Opc.Client.Model.PropertyView.Implementation
{
    public class DataObjectBase : NotifyPropertyChangedObject, IDataObject, IDataObjectProperties
    {
        #region IDataObject Members

        public virtual void Dispose()
        {
        }

        public event SenderTypedEventHandler<IDataObject, PropertyValueChangedEventArgs> PropertyValueChanged;
        public event SenderTypedEventHandler<IDataObject, EventArgs> PropertyStructureChanged;

        public DataObjectBase()
        {

        }

        #endregion

        #region IDataObjectProperties Members

        protected virtual PropertyRoot BuildPropertyStructure()
        {
            return null;
        }


        public virtual void OnPropertyStructureChanged()
        {

            if (PropertyStructureChanged != null)
            {
                PropertyStructureChanged(this, new System.EventArgs());
            }
        }

        protected virtual void OnPropertyValueChanged(String name)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot null the delegate.
            var handler = PropertyValueChanged;
            if (handler != null)
            {
                handler(this, new PropertyValueChangedEventArgs(name));
            }
        }

        #endregion

        #region IDataObjectProperties Members

        /// <summary>
        /// Nothing is cached here, so two reads give two separate roots, and item lists can differ
        /// if state changed in between.
        /// </summary>
        public IPropertyRoot PropertyStructure
        {
            get
            {
                return BuildPropertyStructure();
            }
        }

        public virtual object GetPropertyValue(String name)
        {
            return ReadPropertyValue(name);

        }

        public virtual object ReadPropertyValue(String name)
        {
            return null;
        }

        /// <summary>
        /// Note that the argument order is reversed relative to WritePropertyValue. The success
        /// flag is discarded, so callers cannot tell whether the name was handled.
        /// </summary>
        public void SetPropertyValue(Object value, String name)
        {
            WritePropertyValue(name, value);
        }

        protected virtual bool WritePropertyValue(String name, Object value)
        {
            return false;
        }

        #endregion
    }
}
