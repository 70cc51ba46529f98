/*
 * Names the layouts of the properties view that can be shown for a selection, from single items to
 * lists, logs, errors and configuration views. Values are implicit and sequential, so None is 0,
 * the default.
 */
namespace Calrito.Opc.Client.Model.Interfaces
{
    /// <summary>
    /// Show properties window
    /// </summary>
    public enum ShowProperties
    {
        None,
        Session,
        Subscription,
        MonitoredItem,
        MonitoredItems,
        ConfigurationBrowse,
        Method,
        ValueItem,
        ValueItems,
        EventItem,
        EventLogItem,
        EventLogItems,
        MonitoredAndEventItems,
        PropertyGridBasedOnDataTemplate,
        ErrorMessage,
        SessionSelected,
        BrowseItemSelected,
        Single,
        MultiSelection,
        Union,
        Node,
        Error,
        MonitoredItemList,
        EventMultipleMonitoredItemList,
        ValuesLogsList,
        EventsLogsList,
        ConfigurationWithInputArgument
    }
}
