namespace Calrito.Opc.Client.Properties.ComponentModel
{
    using System.Collections;
    using Calrito.Opc.Client.Model.PropertyView;
    
    /// <summary>
    /// The value class for properties on an object type node.
    /// </summary>
    public class ObjectTypePropertiesModel : TypesPropertiesModel
    {
        /// <summary>
        /// Object type nodes contribute a single input argument, the node's abstract flag, appended
        /// after whatever the caller has already put in the list. The order of entries in the list
        /// is the order the consumer reads them, so adding further arguments here would shift their
        /// positions.
        /// </summary>
        public override void SetTypesInputArguments(System.Collections.Generic.IList<object> inputArguments)
        {
            // The list is mutated in place rather than returned, so the caller must pass a
            // non-null, writable list. A fixed-size list or an array would throw here. Calling
            // this twice on the same list adds the flag twice, because nothing checks for an
            // existing entry.
            inputArguments.Add(IsAbstract);
        }
    }

     /// <summary>
    /// Representing the view (TextBox) of a text value on a property panel. 
    /// </summary>
    public class TextValue : LabelValue
    {
        /// <summary>
        /// Ctor taking the parent value as argument.
        /// </summary>
        /// <param name="parent">The parent NodeDisplayValue</param>
        public TextValue(NodeDisplayValue parent)
            : base(parent)
        {

        }
    }

    /// <summary>
    /// Representing the view (Edit Combo/ListBox) of a Combo (ListBox) value on a property panel. 
    /// </summary>
    public class ComboValue : LabelValue
    {
        /// <summary>
        /// Ctor taking the parent value as argument.
        /// </summary>
        /// <param name="parent">The parent NodeDisplayValue</param>
        public ComboValue(NodeDisplayValue parent)
            : base(parent)
        {

        }
    }

    /// <summary>
    /// Representing the view (Combo/ListBox) of a Combo (ListBox) value on a property panel. 
    /// </summary>
    public class ComboWriteMask : ComboValue
    {
        /// <summary>
        /// Ctor taking the parent value as argument.
        /// </summary>
        /// <param name="parent">The parent NodeDisplayValue</param>
        public ComboWriteMask(NodeDisplayValue parent)
            : base(parent)
        {

        }
    }

    /// <summary>
    /// Representing the view (CheckBox) of a Checkbox value on a property panel. 
    /// </summary>
    public class CheckBoxValue : LabelValue
    {
        /// <summary>
        /// Ctor taking the parent value as argument.
        /// </summary>
        /// <param name="parent">The parent NodeDisplayValue</param>
        public CheckBoxValue(NodeDisplayValue parent)
            : base(parent)
        {

        }
    }

    /// <summary>
    /// Representing the view (ListBox + 2 Buttons (delete, and add)) of a AddRemove value on a property panel. 
    /// </summary>
    public class AddRemoveValue : LabelValue
    {
        /// <summary>
        /// Ctor taking the parent value as argument.
        /// </summary>
        /// <param name="parent">The parent NodeDisplayValue</param>
        public AddRemoveValue(NodeDisplayValue parent)
            : base(parent)
        {

        }
    }
    /// <summary>
    /// Representing the view (Combo/ListBox) of a Access Level value on a property panel. 
    /// </summary>
    public class ComboAccessLevel : ComboValue
    {
        /// <summary>
        /// Ctor taking the parent value as argument.
        /// </summary>
        /// <param name="parent">The parent NodeDisplayValue</param>
        public ComboAccessLevel(NodeDisplayValue parent)
            : base(parent)
        {

        }
    }
 
    /// <summary>
    /// Representing the view (TextBox) of a text value on a property panel. 
    /// </summary>
    public class MethodArgumentsTextValue : MethodArgumentsLabelValue
    {
        /// <summary>
        /// Ctor taking the parent value as argument.
        /// </summary>
        /// <param name="parent">The parent NodeDisplayValue</param>
        public MethodArgumentsTextValue(NodeDisplayValue parent)
            : base(parent)
        {

        }
    }

    /// <summary>
    /// Representing the view (TextBox) of a picker for a data type in method arguments panel. 
    /// </summary>
    public class DataTypePickerValue : LabelValue
    {
        /// <summary>
        /// Ctor taking the parent value as argument.
        /// </summary>
        /// <param name="parent">The parent NodeDisplayValue</param>
        public DataTypePickerValue(NodeDisplayValue parent)
            : base(parent)
        {

        }
    }
}
