/*
 * Shows the wait cursor for the whole application until the dispatcher next goes idle, so a caller
 * only sets busy and never has to clear it.
 */
using Calrito.Opc.Client.Interfaces.Services;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Calrito.Opc.Client.Services
{
    /// <summary>
    /// BusyCursorService
    /// </summary>
    public class BusyCursorService : IBusyCursorService
    {
        bool IsBusy = false;

        /// <summary>
        /// Buisy control
        /// </summary>
        public void SetBusyState()
        {
            SetBusyState(true);
        }

        /// <summary>
        /// Busy state control
        /// </summary>
        /// <param name="busy">bool</param>
        void SetBusyState(bool busy)
        {
            // Repeated calls while already busy do nothing, so at most one idle timer is pending
            // per instance.
            if (busy != IsBusy)
            {
                IsBusy = busy;   
                Mouse.OverrideCursor = busy ? Cursors.Wait : null;

                if (IsBusy)
                {
                    // This constructor starts the timer at once. With a zero interval and
                    // ApplicationIdle priority, its tick runs only after queued higher-priority
                    // work such as layout and rendering, and the tick stops it, so it fires once.
                    new DispatcherTimer(TimeSpan.FromSeconds(0), DispatcherPriority.ApplicationIdle, dispatcherTimer_Tick, Dispatcher.CurrentDispatcher);
                }
            }
        }


        /// <summary>
        /// DispatcherTimer tick
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer dispatcherTimer = sender as DispatcherTimer;
            if (dispatcherTimer != null)
            {
                SetBusyState(false);
                dispatcherTimer.Stop();
            }
        }
    }
}
