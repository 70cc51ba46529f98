// Stand-in for the namespace Infragistics.Windows.DataPresenter.Events (Infragistics WPF; not served by any registry).
// PropertiesViewModel imports it but uses none of its types; this keeps that using line valid.
namespace Infragistics.Windows.DataPresenter.Events
{
    internal static class DataPresenterEventsNamespace
    {
    }
}
