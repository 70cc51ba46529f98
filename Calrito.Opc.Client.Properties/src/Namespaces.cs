// PropertiesViewModel.Write.cs imports these namespaces but uses no type from them; these keep those using lines valid.
namespace Calrito.Opc.Client.Model.HistoricalDa.ConfigurationItems
{
    internal static class ConfigurationItemsNamespace
    {
    }
}

namespace Calrito.Opc.Client.Model.PropertyView.Validation
{
    internal static class ValidationNamespace
    {
    }
}
