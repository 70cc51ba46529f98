/*
 * Shows a variable node's Value as an editable tree next to a write/read button. Both items carry
 * the Value browse name, so a single ReadPropertyValue branch serves them. When the node has a
 * DataValue whose payload is null, that branch first fills the payload with a default from the
 * session for the node's data type, and so changes the node itself. It then builds a
 * NodeDisplayValueModel, adjusts the first entry, keeps the model in Model, returns the root's
 * children and raises PropertyChanged for Model. The Value property wraps this read and returns an
 * empty collection whenever it throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Opc.Ua;
using Calrito.Opc.Client.Model.PropertyView.Implementation;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.Model.Resources;
using Calrito.Opc.Ua.Client.Nodes;
using System.ComponentModel;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;
using static Calrito.Opc.Client.Model.Events;
using Calrito.Opc.Client.ControlLibrary.TreeList;

namespace Calrito.Opc.Client.Model.PropertyView.ConfigurationItems
{
    public class VariableNodeDisplayItem : BaseNodeDisplayItem
    {
        #region Fields

        /// <summary>
        /// This holds the same instance the base stores as _baseNode, kept here with its
        /// variable-specific type.
        /// </summary>
        private VariableNodeEx _variableNodeEx;
        /// <summary>
        /// Null until the Value property has been read once; each later read replaces it with a new
        /// model.
        /// </summary>
        private NodeDisplayValueModel _model;
        
        #endregion

        #region Properties

        /// <summary>
        /// Constructor method
        /// </summary>
        /// <param name="variableNodeEx">Variable node derived de BaseNode</param>
        /// <param name="session">Session that the variable belongs to</param>
        public VariableNodeDisplayItem(VariableNodeEx variableNodeEx, SessionDisplayItem session)
            : base(variableNodeEx)
        {
            this.Session = session;
            this._variableNodeEx = variableNodeEx;
        }

        public NodeDisplayValueModel Model
        {
            get { return _model; }
        }

        /// <summary>
        /// Originating session object.
        /// </summary>
        public SessionDisplayItem Session
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Configures the property view
        /// </summary>
        /// <param name="root">Root of the property structure</param>
        public override void PopulatePropertyStructure(PropertyRoot root)
        {
            base.PopulatePropertyStructure(root);

            PropertyGroup group = BuildPropertyGroupAttributes();
            if (null != group)
            {
                root.AddGroup(group);
            }
        }

        /// <summary>
        /// Creates a new group for the variable node
        /// </summary>
        /// <returns>The property group newly created</returns>
        protected virtual PropertyGroup BuildPropertyGroupAttributes()
        {
            PropertyGroup group = new PropertyGroup(ResModel.PropertyGroupLabelVariable);
            PopulatePropertyGroupAttributes(group);
            return group;
        }

        /// <summary>
        /// The two items share one name, so a lookup by name cannot tell them apart.
        /// ReadPropertyValue returns the same tree children for either one.
        /// </summary>
        protected virtual void PopulatePropertyGroupAttributes(PropertyGroup group)
        {
            PropertyItem item;

            // Add 'Value' property item
            item = new PropertyItem(Attributes.GetBrowseName(Attributes.Value),
                                typeof(IButtonWriteRead),
                                ResModel.PropertyItemLabelValue,
                                true,
                                ResModel.PropertyItemDescValue,
                                true);
            group.AddItem(item);

            item = new PropertyItem(Attributes.GetBrowseName(Attributes.Value),
                                   typeof(ITreeModel),
                                   ResModel.PropertyItemLabelValue,
                                   true,
                                   ResModel.PropertyItemDescValue,
                                   true,
                                   395);
            group.AddItem(item);
        }

        public override object ReadPropertyValue(string name)
        {
            object value;
            if (Attributes.GetBrowseName(Attributes.Value) == name)
            {
                // This flag records that the payload was null on this read, so the tree can show
                // "(null)" for it later in this method.
                bool valueExists = false;

                // This runs only when a DataValue exists but carries no payload. If the DataValue
                // itself is null, it is skipped and the null is passed on to CreateModel.
                if (null != _variableNodeEx.Value && null == _variableNodeEx.Value.Value)
                {
                    // Without a data type no default can be made, so the payload stays null.
                    // valueExists is still set, so the tree will show "(null)".
                    if (_variableNodeEx.DataTypeId == null)
                    {
                        _variableNodeEx.Value.Value = null;
                    }
                    else
                    {
                        int valueRank = 0;
                        int len = 0;

                        List<int> dim = null;

                        valueRank = _variableNodeEx.ValueRank;
                        // Only non-scalar values with more than one declared dimension get
                        // explicit dimensions. For ArrayDimensions {2, 3}, len becomes 2 × 3 = 6
                        // and dim becomes [2, 3]. A one-dimensional or undeclared array leaves len
                        // at 0 and dim null.
                        if (valueRank != ValueRanks.Scalar && (_variableNodeEx.ArrayDimensions != null && _variableNodeEx.ArrayDimensions.Count > 1))
                        {
                            dim = new List<int>();

                            len = 1;
                            foreach (uint d in _variableNodeEx.ArrayDimensions)
                            {
                                len = len * (int)d;
                                dim.Add((int)d);
                            }
                        }

                        // This needs both Session and its inner Session to be non-null; otherwise
                        // the read throws, and the Value property turns that into an empty
                        // collection.
                        object array = this.Session.Session.GetDefaultValueForDatatype(_variableNodeEx.DataTypeId, _variableNodeEx.ValueRank, len, dim != null ? dim.ToArray() : null);

                        // The default is written into the node's own DataValue, so later reads
                        // find a non-null payload, skip this block and no longer show "(null)".
                        _variableNodeEx.Value.Value = array;
                    }

                    valueExists = true;
                }

                _model = NodeDisplayValueModel.CreateModel(_variableNodeEx.Value, _variableNodeEx.DisplayName?.Text, _variableNodeEx.DataType, false);
                _model.DataTypeId = _variableNodeEx.DataTypeId;

                // Every adjustment below uses the first child's first child, so it needs at least
                // one child with one nested entry.
                if (_model.Root.Children.Count > 0 && _model.Root.Children[0].Children.Count>0)
                {
                    if(valueExists)
                    {
                        _model.Root.Children[0].Children[0].Value = "(null)";
                    }
                 

                    // Add/remove buttons are hidden when the value rank is not one of the
                    // one-dimensional ranks, or when more than one dimension is declared. For
                    // example, a Scalar rank hides them. OneDimension with ArrayDimensions {4}
                    // keeps them. OneDimension with {2, 3} hides them. In every hidden case a
                    // ByteString still keeps the buttons.
                    if ((_variableNodeEx.ValueRank != ValueRanks.OneDimension 
                        && _variableNodeEx.ValueRank != ValueRanks.OneOrMoreDimensions 
                        && _variableNodeEx.ValueRank != ValueRanks.ScalarOrOneDimension) 

                        || (_variableNodeEx.ArrayDimensions != null && _variableNodeEx.ArrayDimensions.Count > 1) )
 
                    {
                        if (_variableNodeEx.DataTypeId != DataTypeIds.ByteString)
                        {
                            _model.Root.Children[0].Children[0].IsShowAddRemoveBtn = false;
                        }
                    }

                    // Argument-list variables never get add/remove buttons, whatever their rank or
                    // data type.
                    if (_variableNodeEx.BrowseName == "InputArguments" ||  _variableNodeEx.BrowseName == "OutputArguments")
                    {
                        _model.Root.Children[0].Children[0].IsShowAddRemoveBtn = false;
                    }

                    // The top entry takes on the type of its first nested entry.
                    _model.Root.Children[0].Type = _model.Root.Children[0].Children[0].Type;
                }
                
                // The status code is applied only when there is exactly one top-level entry.
                if (_model.Root.Children.Count == 1)
                {
                    NodeDisplayValueModel.AnalyzeStatusCodeForRootNode(_variableNodeEx.Value.StatusCode, _model.Root.Children[0]);
                }

                value = _model.Root.Children;

                OnPropertyChanged("Model");
            }
            else
            {
                value = base.ReadPropertyValue(name);
            }

            return value;
        }

        public ObservableCollection<NodeDisplayValue> Value
        {
            get
            {
                // Any exception from the read, including a failed cast of its result, is swallowed
                // here, and bindings then get a new empty collection.
                try
                {
                    return (ObservableCollection<NodeDisplayValue>)ReadPropertyValue("Value");
                }
                catch (Exception)
                {
                    return new ObservableCollection<NodeDisplayValue>();
                }
            }

        }

        #endregion
    }
}
