/*
 * One editable row of a property grid, bound to a named property of an IDataObjectProperties
 * object and described by an IPropertyItem. Reads and writes go straight to the data object by
 * Name. The setter first turns typed text into the row's Type when the text round-trips, then
 * records any write error. It also restores three subscription settings to the values the server
 * revised, and classifies a Result status. The recorded errors and the raw last input are read
 * back through IDataErrorInfo, so the grid shows validation text after each write.
 */
using System;
using System.Reflection;
using Calrito.Opc.Client.ControlLibrary.Validation;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;
using Calrito.Opc.Client.Properties.Resources;
using Opc.Ua;
using Calrito.Opc.Client.Model;

namespace Calrito.Opc.Client.Properties.Data
{
    public class Property : Item, System.ComponentModel.IDataErrorInfo
    {
        private IDataObjectProperties _dataObject;
        /// <summary>
        /// Error texts set by the Value setter and read by the indexer; an empty string means no
        /// message.
        /// </summary>
        private string _exceptionError = string.Empty;
        private string _warningError = string.Empty;
        private double _revisedPublishingIntervalValue;
        private uint _revisedLifeTimeCount;
        private uint _revisedMaxKeepAliveCount;

        private IPropertyItem _propertyItem;
        /// <summary>
        /// The raw value last assigned, kept before parsing so the indexer can tell that a field
        /// was emptied.
        /// </summary>
        private Object _value;

        public Property(IDataObjectProperties dataObject, IPropertyItem propertyItem)
        {
            _dataObject = dataObject;
            _propertyItem = propertyItem;            
        }

        public object Value
        {
            get
            {
                try
                {
                    // Values are not cached; each read asks the data object, and a failure is
                    // logged and shown as null.
                    return _dataObject.GetPropertyValue(Name);                    
                }
                catch (Exception e)
                {
                    ApplicationManagement.Log(TraceMasks.Warning, "Property.Value", e.Message, e);
                    return null;
                }
            }
            set
            {
                _value = value;
                var outValue = ParseValueString(value as string);
                // The result is null only when the value was not a string, so non-string values
                // are written as they are.
                if (outValue != null)
                {
                    value = outValue;
                }

                try
                {
                    // Both errors are cleared first, so a successful write drops messages from an
                    // earlier one.
                    _exceptionError = string.Empty;
                    _warningError = string.Empty;
                    _dataObject.SetPropertyValue(value, Name);
                }
                catch (Exception e)
                {
                    // The message is recorded and the setter goes on, so the revision checks below
                    // still run.
                    _exceptionError = e.Message;
                }

                if (Name == "PublishingInterval")
                {
                    // The data object must return a boxed double here. For example, if "100" was
                    // typed and the server revised it to 250, the row reports the replacement and
                    // writes 250 back.
                    _revisedPublishingIntervalValue = (double) _dataObject.GetPropertyValue("RevisedPublishingInterval");
                    // The comparisons use the text of _value here and below, so the raw string
                    // typed in the grid or any boxed type can be checked.
                    if (Convert.ToString(_value) != Convert.ToString(_revisedPublishingIntervalValue))
                    {
                        _exceptionError = "Your value " + _value + " was replaced by the Server";
                        _dataObject.SetPropertyValue(_revisedPublishingIntervalValue, Name);
                    }
                }
                if (Name == "LifeTimeCount")
                {
                    // This cast needs a boxed uint; the same rule holds for
                    // RevisedMaxKeepAliveCount below.
                    _revisedLifeTimeCount = (uint)_dataObject.GetPropertyValue("RevisedLifeTimeCount");
                    if (Convert.ToString(_value) != Convert.ToString(_revisedLifeTimeCount))
                    {
                        _exceptionError = "Your value " + _value + " was replaced by the Server";
                        _dataObject.SetPropertyValue(_revisedLifeTimeCount, Name);
                    }
                }
                if (Name == "MaxKeepAliveCount")
                {
                    _revisedMaxKeepAliveCount = (uint)_dataObject.GetPropertyValue("RevisedMaxKeepAliveCount");
                    if (Convert.ToString(_value) != Convert.ToString(_revisedMaxKeepAliveCount))
                    {
                        _exceptionError = "Your value " + _value + " was replaced by the Server";
                        _dataObject.SetPropertyValue(_revisedMaxKeepAliveCount, Name);
                    }
                }
                if (Name == "Result")
                {
                    // The getter reads back the stored value, which must be a status code name. An
                    // Uncertain code becomes a warning and a Bad code becomes an error, each
                    // carrying the written value's text.
                    StatusCode statusCode = new StatusCode(StatusCodes.GetIdentifier((string)Value));
                    if (StatusCode.IsUncertain(statusCode))
                    {
                        _warningError = value.ToString();
                    }
                    else if (StatusCode.IsBad(statusCode))
                    {
                        _exceptionError = value.ToString();
                    }
                }

                // Both notifications go out after every write, so bindings re-read Value and
                // re-run validation.
                OnPropertyChanged("Name");
                OnPropertyChanged("Value");
            }
        }

        public string Name
        {
            get { return _propertyItem.Name; }
        }

        public string DisplayName
        {
            get
            {
                // Only an empty Label falls back to Name; a null Label is returned as it is.
                if (_propertyItem.Label == string.Empty)
                {
                    return _propertyItem.Name;
                }
                else
                {
                    return _propertyItem.Label;
                }
            }
        }

        public bool ShowTreeList
        {
            get
            {
                return _propertyItem.ShowTreeList;
            }
        }

        public string Description
        {
            get { return _propertyItem.Description; }
        }

        public bool IsReadOnly
        {
               get { return !_propertyItem.IsWritable; } 
        }

        public int HeightValue
        {
            get { return _propertyItem.HeightValue; }
        }

        public Type Type
        {
            get { return _propertyItem.Type; }
        }

        public string Group
        {
            get
            {
                // Every property reports the same group.
                return "Category";
            }
        }

        private void InstanceValueChanged(object sender, EventArgs e)
        {
            // An empty property name tells WPF bindings that all properties changed.
            OnPropertyChanged("");
        }

        protected override void Dispose(bool disposing)
        {
            // The early return makes repeated disposal a no-op.
            if (Disposed)
            {
                return;
            }

            base.Dispose(disposing);
        }

        //IDataErrorInfo implementation

        public string Error
        {
            get { return "Error"; }
        }

        public string this[string columnName]
        {
            get
            {
                
                try
                {
                    // Checks run in this order, and the first match wins; columnName is ignored. A
                    // field cleared to empty text is reported as mandatory even when the write
                    // itself succeeded.
                    if (_value != null && (_value as string) == string.Empty)
                    {
                        return ValidationResultPrefixes.MandatoryPrefix + ResProperties.MandatoryFiledtxt;
                    }


                    if (_exceptionError != string.Empty)
                    {
                        return ValidationResultPrefixes.InvalidNonAplicablePrefix + _exceptionError;
                    }

                    if (_warningError != string.Empty)
                    {
                        return ValidationResultPrefixes.InvalidApplicablePrefix + _warningError;
                    }

                    // NodeClass is read as an int, and a negative value is reported as invalid.
                    if (Name == "NodeClass" && ((int)_dataObject.GetPropertyValue(Name)) < 0)
                    {
                        return ValidationResultPrefixes.InvalidNonAplicablePrefix + "NodeClass is invalid.";
                    }
                }
                catch (Exception e)
                {
                    ApplicationManagement.Log(TraceMasks.Error, "Property Validator", e.Message, e);
                }
            
                
                // Null means valid. A check that throws is logged and also treated as valid.
                return null;
            }
        }

        /// <summary>
        /// Uses reflection to find a TryParse(string, out T) method on the row's Type. The parsed
        /// value is returned only if its text equals the input exactly. For example, for double,
        /// "1.5" gives 1.5, but "1.50" parses to 1.5, whose text differs, so the string "1.50" is
        /// returned. Types without such a method, such as string, get the input back.
        /// </summary>
        public object ParseValueString(string input)
        {
            if (input != null)
            {

                Type[] types = { typeof(string), Type.MakeByRefType() };
                MethodInfo method = Type.GetMethod("TryParse", types);
                // Invoke writes the out argument into param[1].
                object[] param = { input, null };
                if (method != null)
                {
                    if ((bool)method.Invoke(Type, param) && param[1].ToString().Equals(input))
                    {
                        return param[1];
                    }
                    // param[0] still holds the input string.
                    return param[0];
                }
            }
            return input;
        }
    }
}
