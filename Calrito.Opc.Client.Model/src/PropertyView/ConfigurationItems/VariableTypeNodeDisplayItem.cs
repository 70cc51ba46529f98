using System;
using System.Collections.ObjectModel;
using Opc.Ua;
using Calrito.Opc.Client.Model.PropertyView.Implementation;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Ua.Client;
using Calrito.Opc.Ua.Client.Nodes;
using Calrito.Opc.Client.Model.Resources;
using Calrito.Opc.Client.Properties.ComponentModel;

namespace Calrito.Opc.Client.Model.PropertyView.ConfigurationItems
{
    /// <summary>
    /// A <see cref="BaseNodeDisplayItem"/> specialized in representing a variable type node.
    /// </summary>
    /// <SubProjectAssemly> Calrito.Opc.Client.Model </SubProjectAssemly>
    public class VariableTypeNodeDisplayItem : BaseNodeDisplayItem
    {
        /// <summary>
        /// The OPC <see cref="VariableTypeNodeEx"/> managed by this <see cref="BaseNodeDisplayItem"/>
        /// </summary>
        protected VariableTypeNodeEx _type;

        /// <summary>
        /// The Value of Variable Type node
        /// </summary>
        private NodeDisplayValueModel _model;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="variableTypeNodeEx"></param>
        public VariableTypeNodeDisplayItem(VariableTypeNodeEx variableTypeNodeEx) : base(variableTypeNodeEx)
        {
            this._type = variableTypeNodeEx;
        }

        /// <summary>
        /// Content of Value Attribute node
        /// </summary>
        public ObservableCollection<NodeDisplayValue> Value
        {
            get
            {
                // Any failure while reading or wrapping the value yields an empty collection, so
                // the grid shows no rows rather than surfacing the exception.
                try
                {
                    ObservableCollection<NodeDisplayValue> model =
                        (ObservableCollection<NodeDisplayValue>) this.ReadPropertyValue("Value");

                    foreach (NodeDisplayValue value in model)
                    {
                        // Every entry gets a fresh VariableValueType wrapper on each read of this
                        // property, so earlier wrappers are replaced rather than reused.
                        NodeDisplayValue.ExecuteActionOn(value, delegate(NodeDisplayValue val)
                        {
                            val.ValueContent = new VariableValueType(val);
                        });
                    }

                    return model;
                }
                catch (Exception)
                {
                    return new ObservableCollection<NodeDisplayValue>();
                }
            }
        }

        /// <summary>
        /// The model associated to value that should be display in a tree list
        /// </summary>
        public NodeDisplayValueModel Model
        {
            get { return this._model; }
        }

        /// <summary>
        /// The session to which this <see cref="VariableTypeNodeDisplayItem"/> belongs to.
        /// </summary>
        public SessionDisplayItem Session { get; set; }

        /// <summary>
        /// Fills the _model specific attributes into the provided models.
        /// </summary>
        /// <param name="root"></param>
        public override void PopulatePropertyStructure(PropertyRoot root)
        {
            base.PopulatePropertyStructure(root);
            PropertyGroup group = this.BuildPropertyGroupAttributes();
            if (group != null)
            {
                root.AddGroup(group);
            }
        }

        /// <summary>
        /// Returns the group of properties for this display item.
        /// </summary>
        /// <returns></returns>
        protected virtual PropertyGroup BuildPropertyGroupAttributes()
        {
            PropertyGroup group = new PropertyGroup(ResModel.PropertyGroupLabelVariableType);

            PopulatePropertyGroupAttributes(group);
            return group;
        }

        /// <summary>
        /// Fills the _model specific attributes into the provided model.
        /// </summary>
        /// <param name="group"></param>
        protected virtual void PopulatePropertyGroupAttributes(PropertyGroup group)
        {
            PropertyItem item;
            // The two Value rows are added only when the node reports the Value attribute as
            // valid; a node answering BadAttributeIdInvalid gets no Value rows at all.
            if(_type.GetStatusCode(Attributes.Value).Code != StatusCodes.BadAttributeIdInvalid) 
            {
                item = new PropertyItem(Attributes.GetBrowseName(Attributes.Value),
                                    typeof(Calrito.Opc.Client.ControlLibrary.TreeList.IButtonWriteRead), ResModel.PropertyItemLabelValue, true, ResModel.PropertyItemDescValue, true);
                group.AddItem(item);

                // Value is registered twice under the same browse name: once as a write/read
                // button and once as a tree model with an extra width argument of 400.
                item = new PropertyItem(Attributes.GetBrowseName(Attributes.Value), typeof(Calrito.Opc.Client.ControlLibrary.TreeList.ITreeModel),
                                    ResModel.PropertyItemLabelValue, true, ResModel.PropertyItemDescValue, true, 400);
                group.AddItem(item);
            }
        }

        /// <summary>
        /// Override the ReadPropertyValue for a BrowseName received by parameter.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public override object ReadPropertyValue(string name)
        {
            object result;
            if (name == Attributes.GetBrowseName(Attributes.Value))
            {
                bool revisedDataValue = false;
                DataValueEx dataValue = _type.Value;
                // A type node whose value exists but is null gets the session's default for its
                // data type and value rank, so the tree has something to expand; the flag
                // remembers that this default was substituted.
                if (_type.Value != null && _type.Value.Value == null)
                {
                    // Session must be set before the Value attribute is read, otherwise this call
                    // fails and the Value getter falls back to an empty collection.
                    object defaultValue = Session.Session.GetDefaultValueForDatatype(
                        _type.DataTypeId, _type.ValueRank, 0, null);
                    // The default goes into a copy, so the node's own stored value stays null
                    // and later reads substitute the default again.
                    dataValue = new DataValueEx((DataValue)_type.Value.Wrapped.MemberwiseClone());
                    dataValue.Value = defaultValue;
                    revisedDataValue = true;
                }
                
                //Get the corresponding model
                _model = NodeDisplayValueModel.CreateModel(dataValue,_type.DisplayName.ToString(),_type.DataType, false);
                // Both levels are checked before indexing, so a model without children, or whose
                // first child has none, skips this step.
                if (_model.Root.Children.Count > 0 && _model.Root.Children[0].Children.Count > 0)
                {
                    if (revisedDataValue)
                    {
                        // The substituted default is shown as "(null)" so the user can still see
                        // that the server supplied no value.
                        _model.Root.Children[0].Children[0].Value = "(null)";
                    }
                    // The first child takes the type of its own first child so the row shows the
                    // element type.
                    _model.Root.Children[0].Type = _model.Root.Children[0].Children[0].Type;
                }
                // The status code is applied only when exactly one root child exists.
                if (_model.Root.Children.Count == 1)
                {
                    NodeDisplayValueModel.AnalyzeStatusCodeForRootNode(_type.Value.StatusCode, _model.Root.Children[0]);
                }
                result = _model.Root.Children;
                // The model is rebuilt on every read, so "Model" is raised each time to let a tree
                // bound to it pick up the new instance.
                this.OnPropertyChanged("Model");
            }
            else if (name == Attributes.GetBrowseName(Attributes.DataType))
            {
                result = _type.DataType;
            }
            else if (name == Attributes.GetBrowseName(Attributes.ArrayDimensions))
            {
                result = _type.ArrayDimensionsText;
            }
            else if (name == Attributes.GetBrowseName(Attributes.IsAbstract))
            {
                result = _type.IsAbstract;
            }
            else if (name == Attributes.GetBrowseName(Attributes.ValueRank))
            {
                result = _type.ValueRank;
            }
            else
            {
                // Any name not handled here is passed on to the base item.
                result = base.ReadPropertyValue(name);
            }
            return result;
        }
    }
}
