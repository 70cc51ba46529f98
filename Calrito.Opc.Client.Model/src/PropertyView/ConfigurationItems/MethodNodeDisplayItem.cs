/*
 * Presents a method node as a group of seven items: object id, a result string, a call button, and
 * titled input and output argument trees. Reading InputArguments or OutputArguments builds a fresh
 * NodeDisplayValueModel from the node's argument list. It stores the model in a field, exposed
 * through InputArgumentsModel or OutputArgumentsModel, and returns the model root's children. Both
 * model properties are therefore null until the matching value has been read once. Result is the
 * only writable value handled here, and setting it raises PropertyValueChanged only when the text
 * actually changes.
 */
using System ;
using System.Windows.Forms;
using System.Resources ;

using Opc.Ua;

using static Calrito.Opc.Client.Model.Events;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;
using Calrito.Opc.Client.Model.PropertyView.Implementation;
using Calrito.Opc.Client.Model.Resources ;
using Calrito.Opc.Ua.Client.Nodes;
using Calrito.Opc.Client.ControlLibrary;
using Calrito.Opc.Client.ControlLibrary.TreeList;

namespace Calrito.Opc.Client.Model.PropertyView.ConfigurationItems
{
    public class MethodNodeDisplayItem : BaseNodeDisplayItem
    {
        #region Fields

        protected MethodNodeEx _type ;

        /// <summary>
        /// These constants are both the item names given to PropertyItem and the keys matched in
        /// ReadPropertyValue and WritePropertyValue, so renaming one on only one side disconnects
        /// the row from its value.
        /// </summary>
        public const String PropertyNameObjectId = "ObjectId";
        public const String PropertyNameResult   = "Result";
        public const String PropertyNameInputArguments = "InputArguments";
        public const String PropertyNameOutputArguments = "OutputArguments";
        public const String PropertyNameArguments = "Arguments";
        public const String PropertyNameInputArgumentsTitle = "Input Arguments";
        public const String PropertyNameOutputArgumentsTitle = "Output Arguments";

        /// <summary>
        /// Replaced with a new model on every read of InputArguments; _outputModel is replaced the
        /// same way on every read of OutputArguments.
        /// </summary>
        private NodeDisplayValueModel _inputModel;
        private NodeDisplayValueModel _outputModel;

        /// <summary>
        /// Starts as an empty string rather than null, so a Result read before any call returns "".
        /// </summary>
        protected String _result = "";

        #endregion

        #region Constructor

        public MethodNodeDisplayItem(MethodNodeEx type)
            : base(type)
        {
            _type = type ;
        }

        #endregion

        public NodeDisplayValueModel InputArgumentsModel
        {
            get { return _inputModel; }
        }

        public NodeDisplayValueModel OutputArgumentsModel
        {
            get { return _outputModel; }
        }

        #region Methods

        public String Result
        {
            get
            {
                return _result;
            }
            set
            {
                // Strings compare by value here, so assigning the same text again raises no change
                // event.
                if (value != _result)
                {
                    _result = value;
                    OnPropertyValueChanged(PropertyNameResult);
                }
            }
        }

        public override void PopulatePropertyStructure( PropertyRoot root )
        {
            base.PopulatePropertyStructure(root);

            PropertyGroup group = BuildPropertyGroupAttributes();
            if( null != group )
            {
                root.AddGroup(group);
            }
        }

        protected virtual PropertyGroup BuildPropertyGroupAttributes()
        {
            PropertyGroup group = new PropertyGroup(ResModel.PropertyGroupLabelMethod);
            PopulatePropertyGroupAttributes(group);
            return group;
        }

        protected virtual void PopulatePropertyGroupAttributes(PropertyGroup group)
        {
            PropertyItem    item;
            
            
            item = new PropertyItem(PropertyNameObjectId,
                                    typeof(System.String),
                                    ResModel.PropertyItemLabelObjectId,
                                    false,
                                    ResModel.PropertyItemDescObjectId);
            group.AddItem(item);


            item = new PropertyItem(PropertyNameResult,
                                    typeof(System.String),
                                    ResModel.PropertyItemResult,
                                    false,
                                    ResModel.PropertyItemDescResult);
            group.AddItem(item);


            // The Arguments, title and argument-tree items all share the input-arguments label and
            // description, and only their Type and name tell them apart.
            item = new PropertyItem(PropertyNameArguments,
                                    typeof(IButtonCall),
                                    ResModel.PropertyItemInputArguments,
                                    true,
                                    ResModel.PropertyItemInputArguments,
                                    true);
            group.AddItem(item);

            // Add 'Input Arguments' title property item
            item = new PropertyItem(PropertyNameInputArgumentsTitle,
                                    typeof(IHeaderTree),
                                    ResModel.PropertyItemInputArguments,
                                    true,
                                    ResModel.PropertyItemInputArguments,
                                    true);
            group.AddItem(item);

            // The seventh argument sets HeightValue to 195 for this tree; the items built with
            // fewer arguments keep HeightValue at 0.
            item = new PropertyItem(PropertyNameInputArguments,
                                    typeof(ITreeModel),
                                    ResModel.PropertyItemInputArguments,
                                    true,
                                    ResModel.PropertyItemInputArguments,
                                    true,
                                    195);
            group.AddItem(item);


            // Add 'Output Arguments' title property item
            item = new PropertyItem(PropertyNameOutputArgumentsTitle,
                                    typeof(IHeaderTree),
                                    ResModel.PropertyItemOutputArguments,
                                    true,
                                    ResModel.PropertyItemOutputArguments,
                                    true);
            group.AddItem(item);

            // Add 'Output Arguments' property item
            item = new PropertyItem(PropertyNameOutputArguments,
                                    typeof(ITreeModel),
                                    ResModel.PropertyItemOutputArguments,
                                    false,
                                    ResModel.PropertyItemOutputArguments,
                                    true,
                                    195);
            group.AddItem(item);
        }

        public override object ReadPropertyValue(string name)
        {
            object  value;
            if (PropertyNameObjectId == name)
            {
                value = _type.ObjectId;
            }
            else if (PropertyNameInputArguments == name)
            {
                // The input model is built with false and the output model with true as the second
                // argument. The input branch then raises PropertyChanged for InputArgumentsModel
                // so that bindings pick up the new instance.
                _inputModel = NodeDisplayValueModel.CreateModel(_type.InputArguments, false);
                value = _inputModel.Root.Children;
                OnPropertyChanged("InputArgumentsModel");
            }
            else if (PropertyNameOutputArguments == name)
            {
                _outputModel = NodeDisplayValueModel.CreateModel(_type.OutputArguments, true);
                value = _outputModel.Root.Children;
            }
            else if (PropertyNameResult == name)
            {
                value = _result;
            }
            else
            {
                value = base.ReadPropertyValue(name);
            }
            return value;
        }

        protected override bool WritePropertyValue(string name, object value)
        {
            bool    retValue = true;
            // Only Result is written here; names such as ObjectId or the argument trees go to the
            // base, which at this level returns false.
            if (PropertyNameResult == name)
            {
                // The cast throws InvalidCastException when value is not a string; a null value
                // passes and sets Result to null. This path always returns true.
                Result = (String) value;
            }
            else
            {
                retValue = base.WritePropertyValue(name, value);
            }
            return retValue;
        }
        #endregion

    }
}
