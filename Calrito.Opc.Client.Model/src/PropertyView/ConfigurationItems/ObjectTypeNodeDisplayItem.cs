/*
 * Shows an object type node's IsAbstract attribute under an object-type group.
 * PopulatePropertyStructure lets the base add General first, then appends a group that holds one
 * read-only Boolean item. ReadPropertyValue returns the node's IsAbstract for that item's name and
 * hands every other name to the base.
 */
using System;
using Calrito.Opc.Client.Model.PropertyView.Implementation;
using Calrito.Opc.Client.Model.Resources;
using Calrito.Opc.Ua.Client.Nodes;
using Opc.Ua;

namespace Calrito.Opc.Client.Model.PropertyView.ConfigurationItems
{
    public class ObjectTypeNodeDisplayItem : BaseNodeDisplayItem
    {
        #region Fields

        protected ObjectTypeNodeEx _type;

        #endregion

        #region Constructor

        public ObjectTypeNodeDisplayItem(ObjectTypeNodeEx type)
            : base(type)
        {
            _type = type;
        }

        #endregion

        #region Methods

        public override void PopulatePropertyStructure(PropertyRoot root)
        {
            base.PopulatePropertyStructure(root);

            PropertyGroup group = BuildPropertyGroupAttributes();
            // The group built below is never null, so this check only lets an overriding
            // BuildPropertyGroupAttributes drop the group by returning null.
            if (null != group)
            {
                root.AddGroup(group);
            }
        }

        protected virtual PropertyGroup BuildPropertyGroupAttributes()
        {
            PropertyGroup group = new PropertyGroup(ResModel.PropertyGroupLabelObjectType);
            PopulatePropertyGroupAttributes(group);
            return group;
        }

        /// <summary>
        /// The item name, the IsAbstract browse name, must match the string tested in
        /// ReadPropertyValue for the row to get a value.
        /// </summary>
        protected virtual void PopulatePropertyGroupAttributes(PropertyGroup group)
        {
            PropertyItem item;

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
            object value;
            // For example, a request for the IsAbstract browse name returns the node's Boolean,
            // while a request for any other name such as "Value" reaches the base and yields null.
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
