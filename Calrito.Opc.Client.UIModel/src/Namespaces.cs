// Other parts import these namespaces of this part (the model's ProjectCommands: Command; PropertiesViewModel:
// ViewModel and ViewModel.Helpers) but use no type from them; these keep those using lines valid.
namespace Calrito.Opc.Client.UIModel.Command
{
    internal static class CommandNamespace
    {
    }
}

namespace Calrito.Opc.Client.UIModel.ViewModel
{
    internal static class ViewModelNamespace
    {
    }
}

namespace Calrito.Opc.Client.UIModel.ViewModel.Helpers
{
    internal static class HelpersNamespace
    {
    }
}
