/*
 * Holds the bindable state of a busy indicator: whether it is shown, whether a cancel option is
 * offered, and a text chosen from a message type. A cancel request is passed on as an event to its
 * subscribers. Each setter raises PropertyChanged even when the value is unchanged.
 */
using System;
using System.ComponentModel;
using Calrito.Opc.Client.Interfaces.Services;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Services
{
    /// <summary>
    /// BusySpinnerControlService
    /// </summary>
    public class BusySpinnerControlService : NotifyPropertyChangedObject, IBusySpinnerControlService, INotifyPropertyChanged 
    {
        private bool _isBusy;
        private BusyIndicatorMessageType _busyMessage;

        /// <summary>
        /// CancelBusyBackgroundProcesses 
        /// </summary>
        public event EventHandler<EventArgs> CancelBusyBackgroundProcesses;

        /// <summary>
        /// IsBusy
        /// </summary>
        public bool IsBusy 
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }


        /// <summary>
        /// Will show/hide cancel option
        /// </summary>
        public bool ShowCancelOnBusy {
            get{
                return _showCancelOnBusy;
            }
            set{
                _showCancelOnBusy = value;
                OnPropertyChanged("ShowCancelOnBusy");
            }
        }
        /// <summary>
        /// The cancel option is offered by default until a caller turns it off.
        /// </summary>
        bool _showCancelOnBusy = true;

        /// <summary>
        /// SetBusyMessage
        /// </summary>
        /// <param name="type">BusyIndicatorMessageType</param>
        public void SetBusyMessage(BusyIndicatorMessageType type)
        {
            _busyMessage = type;
            // BusyText is computed from _busyMessage and has no setter, so its change must be
            // announced here for bindings to read the new text.
            OnPropertyChanged("BusyText");

        }

        /// <summary>
        /// BusyText
        /// </summary>
        public string BusyText
        {
            get
            {
                // A message type without a case here falls back to the generic processing text.
                switch (_busyMessage)
                {
                    case BusyIndicatorMessageType.LoadBrowseResultMessage:
                        return "Browsing...";

                    case BusyIndicatorMessageType.CreateMonitoredItemsMessage:
                        return "Creating Monitored Items...";

                    case BusyIndicatorMessageType.MonitorChildrenMessage:
                        return "Adding Monitored Items...";

                    case BusyIndicatorMessageType.SeachNodeIdMessage:
                        return "Search Node by NodeId...";
                    default:
                        return "Processing. Please wait...";
                }
            }
        }

        /// <summary>
        /// OnCancelProcesses 
        /// </summary>
        /// <param name="sender">BaseViewModel</param>
        public void OnCancelProcesses(BaseViewModel sender)
        {
            // With no subscribers the request is dropped silently, and the requesting view model
            // becomes the event's sender.
            if(CancelBusyBackgroundProcesses!=null){
                CancelBusyBackgroundProcesses(sender, new EventArgs());
            }
        }
    }
}
