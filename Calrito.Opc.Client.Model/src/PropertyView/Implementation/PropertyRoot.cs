/*
 * An ordered list of PropertyGroups, filled in the order subclasses call AddGroup. Groups returns
 * a copy as IPropertyGroup. Duplicates are allowed, and ContainsGroup and RemoveGroup use
 * reference equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;

namespace Calrito.Opc.Client.Model.PropertyView.Implementation
{
    public class PropertyRoot : IPropertyRoot
    {
        #region IPropertyRoot Members

        protected List<PropertyGroup> _groups = new List<PropertyGroup>();

        public PropertyRoot()
        {
        }

        public IList<IPropertyGroup> Groups
        {
            get
            {
                return new List<IPropertyGroup>(_groups);
            }
        }

        public bool ContainsGroup(PropertyGroup group)
        {
            return _groups.Contains(group);
        }

        public void AddGroup(PropertyGroup group)
        {
            _groups.Add(group);
        }

        public void RemoveGroup(PropertyGroup group)
        {
            // Removes only the first occurrence of the group; a group that is not present is
            // ignored.
            _groups.Remove(group);
        }
        #endregion
    }
}
