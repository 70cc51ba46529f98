namespace Calrito.Opc.Client.Properties.Data
{
    /// <summary>
    /// A named group of the property grid: the Property rows of one group of the object's property
    /// structure, held and disposed as the collection holds its groups.
    /// </summary>
    public class PropertyGroup : PropertyCollection
    {
        public PropertyGroup(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
