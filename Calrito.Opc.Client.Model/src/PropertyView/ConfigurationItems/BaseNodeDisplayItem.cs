/*
 * Wraps a non-null node so the property view can show it, and gives subclasses the hook points
 * where they add their own groups and values. The two overrides here only defer to DataItemBase,
 * so at this level the structure holds just the General group. Subclasses call
 * base.PopulatePropertyStructure first and then append their own group, which keeps General ahead
 * of theirs.
 */
using Opc.Ua;
using static Calrito.Opc.Client.Model.Events;
using Calrito.Opc.Client.Model.PropertyView.Implementation;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;
using Calrito.Opc.Ua.Client.Nodes;
using System;

namespace Calrito.Opc.Client.Model.PropertyView.ConfigurationItems
{
    public class BaseNodeDisplayItem : DataItemBase
    {
        #region Fields

        protected BaseNode _baseNode ;
        private string _description;

        #endregion

        #region Constructor

        public BaseNodeDisplayItem(BaseNode baseNode)
            : base()
        {
            // Each subclass passes the same instance here and then reads it through its own typed
            // field without a null check, so this throw is the only guard against a missing node.
            if (baseNode == null)
            {
                throw new System.ApplicationException("Base node instance received NULL!");
            }
            _baseNode = baseNode;
        }

        #endregion

        #region Properties and events 

        public BaseNode Type
        {
            get
            {
                return _baseNode;
            }
        }

        public event SenderTypedEventHandler<IDataObject, EventArgs> DescriptionChanged;
        /// <summary>
        /// Raises DescriptionChanged with an empty EventArgs and does nothing when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnDescriptionChanged()
        {
            if (DescriptionChanged != null)
            {
                DescriptionChanged(this, new System.EventArgs());
            }
        }

        #endregion

        #region Methods

        public override void PopulatePropertyStructure(PropertyRoot root)
        {
            base.PopulatePropertyStructure(root);
        }

        protected override bool WritePropertyValue(string name, object value)
        {
            return base.WritePropertyValue(name, value);
        }
        #endregion
    }
}
