/*
 * WPF value converters for a property view of OPC UA nodes. They map a validation state to an icon
 * URI, choose which editor control a property row shows, decide which rows are visible, build row
 * tooltips and indent XML text. Most derive from the generic ConverterMarkupExtension or
 * MultiValueConverterMarkupExtension base types. EnumValueIsCheckedConverter implements
 * IMultiValueConverter directly and keeps state from Convert for the later ConvertBack. The other
 * converters share no state and work only on the values a binding passes in.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;
using Calrito.Opc.Client.Model.Interfaces;
using System.Windows;
using System.Xml.Linq;

namespace Calrito.Opc.Client.Properties.Converters
{
    public class GeneralValidationConvaerter : Calrito.Opc.Client.Converters.ConverterMarkupExtension<GeneralValidationConvaerter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed ValidationStates, or this unboxing cast throws.
            ValidationStates state = (ValidationStates)value;
            switch (state)
            {
                case ValidationStates.Applicable:
                    return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/accept.png";
                case ValidationStates.NotApplicable:
                    return "pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/msg_error.png";
                // Any other state falls through to null, so no image URI is given.
                default:
                    break;
            }
            return null;
        }
    }

    /// <summary>
    /// Decides whether one editor control of a property row is shown, using the control kind passed
    /// as the binding parameter.
    /// </summary>
    public class TypesControlsVisibilityConverter : Calrito.Opc.Client.Converters.MultiValueConverterMarkupExtension<TypesControlsVisibilityConverter>
    {

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Values arrive in a fixed order: writable flag, property Type, read-only flag, then
            // an optional tree-list flag.
            bool isWritable = (bool)values[0];
            ControlTypes controlType = (ControlTypes)parameter;
            Type type = values[1] as Type;
            bool isReadOnly = (bool)values[2];
            bool showTreeList = false;
            // With only three values, showTreeList stays false, so the DropDownMenu is never shown
            // for that binding.
            if (values.Length > 3)
            {
                showTreeList = (bool)values[3];
            }

            // A row that is not writable hides every control kind.
            if(isWritable) {
                switch (controlType) {
                    case ControlTypes.DropDownMenu:
                        if (!isReadOnly && showTreeList && type == typeof(Opc.Ua.Client.Types.EnumValue)) {
                            return Visibility.Visible;
                        }
                        break;
                    case ControlTypes.CheckBox:
                        // Booleans, enums, EnumValue, SwitchFieldEnum and OptionSetField get a
                        // check box, but only when the row is not read-only.
                        if(!isReadOnly 
                            && (type == typeof(bool)
                                || type.IsEnum
                                || type == typeof(Opc.Ua.Client.Types.EnumValue)
                                || type == typeof(Model.PropertyView.NodeDisplayValueModel.SwitchFieldEnum)
                                || type == typeof(Opc.Ua.Client.Types.OptionSetField))) {
                            return Visibility.Visible;
                        }
                        break;
                    case ControlTypes.TextBox:
                        // This type test is the negation of the CheckBox test, so an editable row
                        // shows exactly one of TextBox or CheckBox. A read-only row always uses
                        // the TextBox.
                        if (isReadOnly || (type != typeof (bool)
                                && !type.IsEnum
                                && type != typeof (Opc.Ua.Client.Types.EnumValue)
                                && type != typeof (Model.PropertyView.NodeDisplayValueModel.SwitchFieldEnum)
                                && type != typeof (Opc.Ua.Client.Types.OptionSetField))) {
                            return Visibility.Visible;
                        }
                        break;
                    default:
                        break;
                }
            }

            // Hidden, not Collapsed, so an unused control still keeps its layout space.
            return Visibility.Hidden;
        }
    }


    /// <summary>
    /// The node value holds the chosen items joined by "|". Convert reports whether this check
    /// box's item is in that text, and ConvertBack adds or removes the item.
    /// </summary>
    public class EnumValueIsCheckedConverter : IMultiValueConverter
    {
        /// <summary>
        /// These fields hold the node and item from the latest Convert call. ConvertBack edits
        /// exactly that pair, so it depends on a Convert having run first on this instance.
        /// </summary>
        private Model.PropertyView.NodeDisplayValue _nodeDisplayValue;
        private string _currentItem;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any failure, such as a null node or a null item making Contains throw, yields false.
            try
            {
                _nodeDisplayValue = values[0] as Model.PropertyView.NodeDisplayValue;
                _currentItem = values[1] as string;
                if (_nodeDisplayValue.Value.Contains(_currentItem))
                {
                    return true;
                }
            }
            catch (Exception) {}            
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                // Before any successful Convert, both fields are null and the result is null.
                if (_nodeDisplayValue != null && _currentItem != null)
                {
                    bool isChecked = (bool)value;
                    string nodeDisplayValue = _nodeDisplayValue.Value;
                    if (isChecked)
                    {
                        // Checking appends the item. For example, "A|B" plus "C" gives "A|B|C",
                        // and an empty value plus "C" gives "C".
                        if (!string.IsNullOrEmpty(_nodeDisplayValue.Value))
                        {
                            nodeDisplayValue = _nodeDisplayValue.Value + "|" + _currentItem;
                        }
                        else
                        {
                            nodeDisplayValue = _currentItem;
                        }
                    }
                    else
                    {
                        // Unchecking removes the first match. For example, "A|B|C" without "B"
                        // gives "A||C", and the double separator then collapses to "A|C".
                        int index = _nodeDisplayValue.Value.IndexOf(_currentItem);
                        if (index >= 0)
                        {
                            nodeDisplayValue = _nodeDisplayValue.Value.Remove(index, _currentItem.Length);
                        }
                        if (nodeDisplayValue.Contains("||"))
                        {
                            nodeDisplayValue = nodeDisplayValue.Replace("||", "|");
                        }
                    }
                    // Removing the first or last item leaves a stray separator; "|B|C" becomes
                    // "B|C". The length check keeps a lone "|" as it is.
                    if (nodeDisplayValue.EndsWith("|") && nodeDisplayValue.Length > 1)
                    {
                        nodeDisplayValue = nodeDisplayValue.Remove(nodeDisplayValue.Length - 1, 1);
                    }
                    if (nodeDisplayValue.StartsWith("|") && nodeDisplayValue.Length > 1)
                    {
                        nodeDisplayValue = nodeDisplayValue.Remove(0, 1);
                    }
                    // The new text is written back into the node object, and that node and item
                    // are returned as the two source values.
                    _nodeDisplayValue.Value = nodeDisplayValue;
                    return new object[] { _nodeDisplayValue, _currentItem};
                }
            }
            catch (Exception) {}
        
            return null;
        }
    }

    /// <summary>
    /// Shows a row's value editor only for a fixed set of node attributes and for a few parent
    /// groups.
    /// </summary>
    public class ReadWritePropertyVisibilityConverter : Calrito.Opc.Client.Converters.ConverterMarkupExtension<ReadWritePropertyVisibilityConverter>
    {

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {           
            Model.PropertyView.NodeDisplayValue nodedisplayvalue = value as Model.PropertyView.NodeDisplayValue;
            if (nodedisplayvalue!=null)
            {
                // These fifteen attribute names are shown, except when they sit under a "Data
                // Type" parent, where they collapse.
                if (("Node Id" == nodedisplayvalue.Name || "Browse Name" == nodedisplayvalue.Name || "Display Name" == nodedisplayvalue.Name || "Description" == nodedisplayvalue.Name || "Write Mask" == nodedisplayvalue.Name
                        || "Value Rank" == nodedisplayvalue.Name || "Array Dimensions" == nodedisplayvalue.Name || "Access Level" == nodedisplayvalue.Name || "Minimum Sampling" == nodedisplayvalue.Name || "Historizing" == nodedisplayvalue.Name
                        || "Is Abstract" == nodedisplayvalue.Name || "Symmetric" == nodedisplayvalue.Name || "Inverse Name" == nodedisplayvalue.Name || "Event Notifier" == nodedisplayvalue.Name || "Executable" == nodedisplayvalue.Name))
                {
                    if (nodedisplayvalue.Parent != null && nodedisplayvalue.Parent.Name == "Data Type")
                    {
                        return Visibility.Collapsed;
                    }
                    return Visibility.Visible;
                }

                // Every child of "Role Permissions" or "Access Restrictions" is shown, whatever
                // its name.
                if (nodedisplayvalue.Parent != null)
                {
                    if(nodedisplayvalue.Parent.Name == "Role Permissions")
                    {
                        return Visibility.Visible;
                    }
                    else if (nodedisplayvalue.Parent.Name == "Access Restrictions")
                    {
                        return Visibility.Visible;
                    }

                }

                // Prefix match, so both "Data Type" and longer names starting with it are shown.
                if (nodedisplayvalue.Name.StartsWith("Data Type"))
                {
                    return Visibility.Visible;
                }
            }

            // Null input and every other name are collapsed.
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Passes the value through unchanged.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Builds a row tooltip from the node value's name.
    /// </summary>
    public class PropertyGridPropertyTooltipConverter : Calrito.Opc.Client.Converters.ConverterMarkupExtension<PropertyGridPropertyTooltipConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Model.PropertyView.NodeDisplayValue nodedisplayvalue = value as Model.PropertyView.NodeDisplayValue;
            if (nodedisplayvalue!=null)
            {                
                if (nodedisplayvalue.Name.StartsWith("Data Type"))
                {
                    // The underlying object is formatted into the text. For example, an object
                    // whose text is "Int32" gives "Data Type(Int32)".
                    return string.Format("{0}({1})", "Data Type", nodedisplayvalue.UnderlyingObject);
                }
                else if (nodedisplayvalue.Name.StartsWith("Minimum Sampling"))
                {
                    // A name that starts with "Minimum Sampling" is expanded to the full attribute
                    // name.
                    return "Minimum Sampling Interval";
                }
                else
                {
                    return nodedisplayvalue.Name;
                }
            }
            // Input that is not a NodeDisplayValue gives no tooltip.
            return null;
        }
    }

    /// <summary>
    /// Shows XML text in indented form.
    /// </summary>
    public class FormatXmlConverter : Calrito.Opc.Client.Converters.ConverterMarkupExtension<FormatXmlConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string convertedValue = value as string;
            if(!string.IsNullOrEmpty(convertedValue)) {
                try {
                    // XDocument.ToString indents nested elements and leaves out any XML
                    // declaration.
                    return XDocument.Parse(convertedValue).ToString();
                }
                catch (Exception) { }
            }
            // Text that fails to parse, and null or empty text, comes back unchanged. A value that
            // is not a string gives null.
            return convertedValue;
        }

        /// <summary>
        /// Passes the edited text back unchanged.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
