/*
 * Two empty subclasses of ConfigurationBrowseToolbar; the node-id picker attaches a BrowseToolbar.
 */
using Calrito.Opc.Client.Interfaces.ViewModel;

namespace Calrito.Opc.Client.ConfigurationBrowse
{
    public class ConfigurationToolbar : ConfigurationBrowseToolbar
    {
        
    }

    public class BrowseToolbar : ConfigurationBrowseToolbar
    {
        
    }
}
