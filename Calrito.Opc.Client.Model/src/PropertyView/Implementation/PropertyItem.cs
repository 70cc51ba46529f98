/*
 * An immutable descriptor for one row in the property view. It holds the lookup name, value type,
 * label, writability, description, tree-list flag, height and optional choices. The name is the
 * key that data objects match in ReadPropertyValue. Each constructor sets a different subset of
 * fields, and anything left unset keeps its default: false for the tree-list flag, 0 for the
 * height and null for the choices.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;

namespace Calrito.Opc.Client.Model.PropertyView.Implementation
{
    public class PropertyItem : IPropertyItem
    {
        #region IPropertyItem Members


        public PropertyItem()
        {
        }

        /// <summary>
        /// Sets the tree-list flag to false explicitly; the height stays 0 and the choices stay
        /// null.
        /// </summary>
        public PropertyItem(String name, Type type, String label, bool writable, String description)
        {
            _name = name;
            _type = type;
            _label = label;
            _writable = writable;
            _description = description;
            _showTreeList = false;
        }

        public PropertyItem(String name, Type type, String label, bool writable, String description, bool showTreeList)
        {
            _name = name;
            _type = type;
            _label = label;
            _writable = writable;
            _description = description;
            _showTreeList = showTreeList;
        }

        public PropertyItem(String name, Type type, String label, bool writable, String description, bool showTreeList, int heightValue)
        {
            _name = name;
            _type = type;
            _label = label;
            _writable = writable;
            _description = description;
            _showTreeList = showTreeList;
            _heightValue = heightValue;
        }

        /// <summary>
        /// The list is copied, so later changes to the caller's list do not reach this item; a null
        /// list makes the List constructor throw ArgumentNullException.
        /// </summary>
        public PropertyItem(String name, Type type, String label, bool writable, String description,
            IList<PropertyChoice> choices)
        {
            _name = name;
            _type = type;
            _label = label;
            _writable = writable;
            _description = description;
            _choices = new List<PropertyChoice>(choices);
        }

        private List<PropertyChoice> _choices;

        public IList<PropertyChoice> Choices
        {
            get
            {
                // Returns null when the item was built without choices, and otherwise a fresh copy
                // on every call.
                if (_choices == null)
                {
                    return null;
                }

                return new List<PropertyChoice>(_choices);
            }
        }

        private String _description;

        public String Description
        {
            get { return _description; }
        }

        private String _label;

        public bool IsWritable
        {
            get { return _writable; }
        }

        public String Label
        {
            get { return _label; }
        }

        private String _name;

        public String Name
        {
            get { return _name; }
        }

        private Type _type;

        public Type Type
        {
            get { return _type; }
        }

        private bool _writable;

        private int _heightValue;
        
        public bool ShowTreeList
        {
            get { return _showTreeList; }
        }

        private bool _showTreeList;

        public int HeightValue
        {
            get { return _heightValue; }
        }
        #endregion
    }
}
