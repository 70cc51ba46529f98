/*
 * Top-level container the property grid binds to. Built from a source object, it holds one
 * PropertyGroup for each group that PropertyCollectionFactory finds, and it disposes those groups
 * when it is disposed.
 */
using System;
using System.Collections.ObjectModel;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;
using Calrito.Opc.Client.Model;

namespace Calrito.Opc.Client.Properties.Data
{
    public class PropertyCollection : Item
    {
        private readonly ObservableCollection<Item> _items = new ObservableCollection<Item>();

        public PropertyCollection()
        {
        }

        /// <summary>
        /// Only an IDataObjectProperties source fills the collection; a null source or any other
        /// object leaves it empty.
        /// </summary>
        public PropertyCollection(object source)
        {
            if (source != null)
            {
                try
                {
                    PropertyCollectionFactory collection = new PropertyCollectionFactory();              
                    if (source is IDataObjectProperties)
                    {
                        // The variable's declared type makes the compiler pick the
                        // IDataObjectProperties overload; an object-typed argument would pick the
                        // overload that returns an empty collection.
                        IDataObjectProperties item = source as IDataObjectProperties;
                        // A failure in the factory is logged, and any groups added before it stay.
                        foreach (PropertyGroup gr in collection.GetProperties(item))
                        {
                            Items.Add(gr);
                        }
                    }
                }
                catch (Exception e)
                {
                    ApplicationManagement.Log(TraceMasks.Warning, "PropertyCollection constructor", e.Message, e);
                }
                
            }
        }

        public ObservableCollection<Item> Items
        {
            get { return _items; }
        }

        protected override void Dispose(bool disposing)
        {
            if (Disposed)
            {
                return;
            }

            // Children are disposed only on an explicit dispose, not on the finalizer path.
            if (disposing)
            {
                foreach (Item item in Items)
                {
                    item.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
