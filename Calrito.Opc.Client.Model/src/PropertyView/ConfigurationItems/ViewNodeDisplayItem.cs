using Opc.Ua;
using Calrito.Opc.Client.Model.PropertyView.Implementation;
using Calrito.Opc.Client.Model.Resources;
using Calrito.Opc.Ua.Client.Nodes;

namespace Calrito.Opc.Client.Model.PropertyView.ConfigurationItems
{
    /// <summary>
    /// A <see cref="BaseNodeDisplayItem"/> specialized in representing a view node.
    /// </summary>
    public class ViewNodeDisplayItem : BaseNodeDisplayItem
    {
        /// <summary>
        /// The OPC <see cref="ViewNodeEx"/> managed by this <see cref="BaseNodeDisplayItem"/>
        /// </summary>
        protected ViewNodeEx _type;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        public ViewNodeDisplayItem(ViewNodeEx type) : base(type)
        {
            this._type = type;
        }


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
            PropertyGroup group = new PropertyGroup(ResModel.PropertyGroupLabelViewNode);

            PopulatePropertyGroupAttributes(group);
            return group;
        }

        /// <summary>
        /// Fills the _model specific attributes into the provided model.
        /// </summary>
        /// <param name="group"></param>
        protected virtual void PopulatePropertyGroupAttributes(PropertyGroup group)
        {
            // Both view attributes are registered as read-only rows; their values come from
            // ReadPropertyValue below.
            PropertyItem item = new PropertyItem(Attributes.GetBrowseName(Attributes.ContainsNoLoops),
                                                 typeof (bool),
                                                 ResModel.PropertyItemLabelContainsNoLoops, false,
                                                 ResModel.PropertyItemDescContainsNoLoops);
            group.AddItem(item);
            item = new PropertyItem(Attributes.GetBrowseName(Attributes.EventNotifier),
                                                 typeof(string),
                                                 ResModel.PropertyItemLabelEventNotifier, false,
                                                 ResModel.PropertyItemDescEventNotifier);
            group.AddItem(item);
        }

        /// <summary>
        /// Override the ReadPropertyValue for a BrowseName received by parameter.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public override object ReadPropertyValue(string name)
        {
            object result;
            if (name == Attributes.GetBrowseName(Attributes.ContainsNoLoops))
            {
                result = _type.ContainsNoLoops;
            }
            else if (name == Attributes.GetBrowseName(Attributes.EventNotifier))
            {
                // EventNotifier is returned as text, which matches the string type registered for
                // its row.
                result = _type.EventNotifierText;
            }
            else
            {
                // Names other than the two view attributes are resolved by the base item.
                result = base.ReadPropertyValue(name);
            }
            return result;
        }
    }
}
