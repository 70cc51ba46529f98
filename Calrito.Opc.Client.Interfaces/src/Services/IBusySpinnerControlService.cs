/*
 * Declares a bindable busy spinner service: IsBusy and ShowCancelOnBusy drive the indicator, and
 * SetBusyMessage chooses its text from a fixed set of message kinds.
 */
namespace Calrito.Opc.Client.Interfaces.Services
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using Calrito.Opc.Client.UIModel.MVVM;

    #endregion

    public enum BusyIndicatorMessageType
    {
        UpdateUIMessage,
        LoadBrowseResultMessage,
        CreateMonitoredItemsMessage,
        MonitorChildrenMessage,
        SeachNodeIdMessage
    }

    public interface IBusySpinnerControlService: INotifyPropertyChanged
    {
        /// <summary>
        /// Raised to ask running background work to stop; OnCancelProcesses receives the requesting
        /// view model as its sender.
        /// </summary>
        event EventHandler<EventArgs> CancelBusyBackgroundProcesses;

        bool IsBusy { get; set; }

        bool ShowCancelOnBusy { get; set; }

        void SetBusyMessage(BusyIndicatorMessageType message);

        void OnCancelProcesses(BaseViewModel sender);
    }
}
