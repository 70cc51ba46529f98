/*
 * Base class for a browse toolbar whose Parent is typed only as object.
 */
namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    public abstract class ConfigurationBrowseToolbar
    {
        public object Parent { get; set; }
    }
}
