namespace Calrito.Opc.Client.Properties.ComponentModel
{
    using global::Opc.Ua;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.Model.PropertyView;

    /// <summary>
    /// Representing the view (Label) of a read-only value on a property panel; the base of the editors.
    /// </summary>
    public class LabelValue
    {
        /// <summary>
        /// Ctor taking the parent value as argument.
        /// </summary>
        /// <param name="parent">The parent NodeDisplayValue</param>
        public LabelValue(NodeDisplayValue parent)
        {
            Parent = parent;
        }

        public NodeDisplayValue Parent { get; private set; }

        /// <summary>
        /// A hint shown with the value.
        /// </summary>
        public string DescriptionString { get; set; }

        public bool IsReadOnly { get; set; }
    }

    /// <summary>
    /// Representing the view of a method argument: its value and the argument's description, data
    /// type, value rank and array dimensions.
    /// </summary>
    public class MethodArgumentsLabelValue : LabelValue
    {
        private NodeId _dataTypeId;

        public MethodArgumentsLabelValue(NodeDisplayValue parent)
            : base(parent)
        {
            DataType = new ModelDisplayName<NodeId>();
        }

        public LocalizedText Description { get; set; }

        /// <summary>
        /// The argument's data type; DataType shows it and takes the type the user picks.
        /// </summary>
        public NodeId DataTypeId
        {
            get
            {
                return _dataTypeId;
            }

            set
            {
                _dataTypeId = value;
                DataType.Value = value ?? NodeId.Null;
                DataType.DisplayName = DataType.Value.ToString();
            }
        }

        public ModelDisplayName<NodeId> DataType { get; private set; }

        public int ValueRank { get; set; }

        public uint[] ArrayDimensions { get; set; }
    }

    /// <summary>
    /// Representing the view (editor) of an extension object's body on a property panel.
    /// </summary>
    public class ExtensionObjectEditorValue : LabelValue
    {
        public ExtensionObjectEditorValue(NodeDisplayValue parent)
            : base(parent)
        {
        }
    }

    /// <summary>
    /// Representing the view (editor) of a variant on a property panel.
    /// </summary>
    public class VariantObjectEditorValue : LabelValue
    {
        public VariantObjectEditorValue(NodeDisplayValue parent, Variant variant)
            : base(parent)
        {
            Variant = variant;
        }

        public Variant Variant { get; private set; }
    }

    /// <summary>
    /// Representing the view of a variable type's value on a property panel.
    /// </summary>
    public class VariableValueType : LabelValue
    {
        public VariableValueType(NodeDisplayValue parent)
            : base(parent)
        {
        }
    }

    /// <summary>
    /// Representing the view of a value whose read failed: it shows the bad status and is not edited.
    /// </summary>
    public class BadStatusCodeLabelValue : LabelValue
    {
        public BadStatusCodeLabelValue(NodeDisplayValue parent)
            : base(parent)
        {
            IsReadOnly = true;
        }
    }

    /// <summary>
    /// Representing the view (Combo/ListBox) of an Access Restrictions value on a property panel.
    /// </summary>
    public class ComboAccessRestrictions : ComboValue
    {
        public ComboAccessRestrictions(NodeDisplayValue parent)
            : base(parent)
        {
        }
    }

    /// <summary>
    /// Representing the view (Combo/ListBox) of a Locale value on a property panel.
    /// </summary>
    public class ComboLocales : ComboValue
    {
        public ComboLocales(NodeDisplayValue parent)
            : base(parent)
        {
        }
    }

    /// <summary>
    /// Representing the view (Combo/ListBox) of an Event Notifier value on a property panel.
    /// </summary>
    public class ComboEventNotifiers : ComboValue
    {
        public ComboEventNotifiers(NodeDisplayValue parent)
            : base(parent)
        {
        }
    }
}
