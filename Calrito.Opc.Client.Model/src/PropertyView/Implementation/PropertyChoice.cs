/*
 * An immutable value-and-label pair. Value is typed object but can only be set from a string, and
 * a default instance holds null for both fields.
 */
using System;

namespace Calrito.Opc.Client.Model.PropertyView.Implementation
{
    public struct PropertyChoice
    {
        public PropertyChoice(String value, String label)
        {
            _value = value;
            _label = label;
        }

        private object _value;
        public Object Value
        {
            get { return _value; }
        }

        private string _label;
        public String Label
        {
            get { return _label; }
        }
    }
}
