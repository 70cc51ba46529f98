/*
 * A labelled, ordered list of PropertyItems. Items returns a copy, so callers cannot change the
 * group through it. AddItem allows duplicates. ContainsItem and RemoveItem use reference equality,
 * because PropertyItem does not override Equals, and RemoveItem removes only the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;

namespace Calrito.Opc.Client.Model.PropertyView.Implementation
{
    public class PropertyGroup : IPropertyGroup
    {
        #region IPropertyGroup Members

        protected List<PropertyItem> _items = new List<PropertyItem>();

        /// <summary>
        /// With this constructor Label stays null.
        /// </summary>
        public PropertyGroup()
        {
        }

        public PropertyGroup(String label)
        {
            _label = label;
        }


        public IList<IPropertyItem> Items
        {
            get { return new List<IPropertyItem>(_items); }
        }

        private String _label;

        public String Label
        {
            get { return _label; }
        }

        #endregion

        public PropertyItem _propertyItem;
        public PropertyRoot _propertyRoot;

        public void AddItem(PropertyItem item)
        {
            _items.Add(item);
        }

        public bool ContainsItem(PropertyItem item)
        {
            return _items.Contains(item);
        }

        public void RemoveItem(PropertyItem item)
        {
            _items.Remove(item);
        }

    }
}
