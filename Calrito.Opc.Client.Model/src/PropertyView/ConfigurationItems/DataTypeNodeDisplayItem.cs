/*
 * Shows a data type node's IsAbstract attribute in the property view. PopulatePropertyStructure
 * first takes the General group from the base chain and then appends one attributes group with a
 * single read-only Boolean item. ReadPropertyValue answers that item by its name and passes every
 * other name on to the base.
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
namespace Calrito.Opc.Client.Model.PropertyView.ConfigurationItems
{
    public class DataTypeNodeDisplayItem : BaseNodeDisplayItem
    {
        #region Fields

        protected DataTypeNodeEx _type ;
        
        #endregion

        #region Constructor

        public DataTypeNodeDisplayItem(DataTypeNodeEx type)
            : base(type)
        {
            _type = type ;
        }

        #endregion

        #region Methods

        public override void PopulatePropertyStructure( PropertyRoot root )
        {
            base.PopulatePropertyStructure(root);

            // BuildPropertyGroupAttributes always returns a new group here, so the null check only
            // matters for an override that returns null to leave the group out.
            PropertyGroup group = BuildPropertyGroupAttributes();
            if( null != group )
            {
                root.AddGroup(group);
            }
        }

        protected virtual PropertyGroup BuildPropertyGroupAttributes()
        {
            PropertyGroup group = new PropertyGroup(ResModel.PropertyGroupLabelReferenceType);
            PopulatePropertyGroupAttributes(group);
            return group;
        }

        /// <summary>
        /// The item name is the browse name of the IsAbstract attribute, and ReadPropertyValue
        /// looks the value up by that same string. If one side changes without the other, the row
        /// reads null.
        /// </summary>
        protected virtual void PopulatePropertyGroupAttributes(PropertyGroup group)
        {
            PropertyItem    item;

            // Add 'Is Abstract' property item
            item = new PropertyItem(Attributes.GetBrowseName(Attributes.IsAbstract),
                                    typeof(System.Boolean),
                                    ResModel.PropertyItemLabelIsAbstract,
                                    false,
                                    ResModel.PropertyItemDescIsAbstract);
            group.AddItem(item);
        }

        public override object ReadPropertyValue(string name)
        {
            object  value;
            // The name is compared as a string against the attribute's browse name, the same key
            // used when the item was added. Any unmatched name falls through to the base, which at
            // this level returns null.
            if (Attributes.GetBrowseName(Attributes.IsAbstract) == name)
            {
                value = _type.IsAbstract;
            }
            else
            {
                value = base.ReadPropertyValue(name);
            }
            return value;
        }
        #endregion

    }
}
