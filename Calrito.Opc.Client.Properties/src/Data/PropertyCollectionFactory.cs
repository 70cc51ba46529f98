/*
 * Builds the grouped rows for a property grid. Each group in the source's PropertyStructure
 * becomes a PropertyGroup with the same label, filled with one Property for each of its items.
 */
using Calrito.Opc.Client.Model.PropertyView.Interfaces;
using System.Collections.ObjectModel;

namespace Calrito.Opc.Client.Properties.Data
{
    public class PropertyCollectionFactory
    {
        /// <summary>
        /// Chosen at compile time for arguments not typed as IDataObjectProperties; it always
        /// returns an empty collection.
        /// </summary>
        public ObservableCollection<Item> GetProperties(object source)
        {
            return new ObservableCollection<Item>();
        }

        public ObservableCollection<Item> GetProperties(IDataObjectProperties source)
        {
            ObservableCollection<Item> properties = new ObservableCollection<Item>();
            // A null source or a null PropertyStructure gives an empty collection.
            if (source != null && source.PropertyStructure != null)
            {

                foreach (IPropertyGroup group in source.PropertyStructure.Groups)
                {
                    PropertyGroup gr = new PropertyGroup(group.Label);
                    foreach (IPropertyItem item in group.Items)
                    {
                        // Every Property shares the one source object, so a write from any row
                        // reaches that same object.
                        Property prop = new Property(source, item);
                        gr.Items.Add(prop);
                    }
                    properties.Add(gr);
                }
            }

            return properties;
        }
    }
}
