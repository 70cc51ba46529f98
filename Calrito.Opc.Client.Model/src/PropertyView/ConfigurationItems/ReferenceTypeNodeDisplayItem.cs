/*
 * Shows a reference type node's IsAbstract, Symmetric and InverseName attributes as three
 * read-only items in one group. PopulatePropertyStructure appends that group after the base's
 * General group. Each item is named by the browse name of its attribute, and ReadPropertyValue
 * resolves the same three names to the node's fields. IsAbstract and Symmetric come back as
 * Booleans and InverseName as plain text, while any other name goes to the base.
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
    public class ReferenceTypeNodeDisplayItem : BaseNodeDisplayItem
    {
        #region Fields

        protected ReferenceTypeNodeEx _type ;
        
        #endregion

        #region Constructor

        public ReferenceTypeNodeDisplayItem(ReferenceTypeNodeEx type)
            : base(type)
        {
            _type = type ;
        }

        #endregion

        #region Methods

        public override void PopulatePropertyStructure( PropertyRoot root )
        {
            base.PopulatePropertyStructure(root);

            PropertyGroup group = BuildPropertyGroupAttributes();
            // Only an override of BuildPropertyGroupAttributes that returns null would skip adding
            // the group; the version here always builds one.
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
        /// All three items are created as not writable, and no WritePropertyValue override exists
        /// here, so the values can only be read.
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

            // Add 'Symmetric' property item
            item = new PropertyItem(Attributes.GetBrowseName(Attributes.Symmetric),
                                    typeof(System.Boolean),
                                    ResModel.PropertyItemLabelSymmetric,
                                    false,
                                    ResModel.PropertyItemDescSymmetric);
            group.AddItem(item);

            // Add 'InverseName' property item
            item = new PropertyItem(Attributes.GetBrowseName(Attributes.InverseName),
                                    typeof(System.String),
                                    ResModel.PropertyItemLabelInverseName,
                                    false,
                                    ResModel.PropertyItemDescInverseName);
            group.AddItem(item);
        }

        public override object ReadPropertyValue(string name)
        {
            object  value;
            // The branches are checked in the same order the items were added. Each comparison
            // recomputes the browse name from the attribute id, so the item names and these keys
            // stay identical.
            if (Attributes.GetBrowseName(Attributes.IsAbstract) == name)
            {
                value = _type.IsAbstract;
            }
            else if (Attributes.GetBrowseName(Attributes.Symmetric) == name)
            {
                value = _type.Symmetric;
            }
            else if (Attributes.GetBrowseName(Attributes.InverseName) == name)
            {
                // InverseName may be null, e.g. for symmetric types. Its locale is dropped and only the text is
                // shown.
                value = (null != _type.InverseName) ? _type.InverseName.Text : null;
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
