using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Calrito.Opc.Client.Services
{
    /// <summary>
    /// Brings another process's main window to the front through User32.
    /// </summary>
    public static class WindowService
    {
        /// <summary>
        /// Win32s
        /// </summary>
        /// <param name="value">IntPtr</param>
        /// <returns>bool</returns>
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(System.IntPtr value);

        /// <summary>
        /// Win32s
        /// </summary>
        /// <param name="handle">IntPtr</param>
        /// <param name="nCmdShow">int</param>
        /// <returns>bool</returns>
        [DllImport("User32.dll")]
        private static extern bool ShowWindow(System.IntPtr handle, int nCmdShow);
        
        /// <summary>
        /// Restore process when it was minimized
        /// </summary>
        private const int SW_RESTORE = 9;

        /// <summary>
        /// Win32s
        /// </summary>
        /// <param name="h">IntPtr</param>
        /// <returns>bool</returns>
        [DllImport("User32.dll")]
        private static extern bool IsIconic(System.IntPtr h);

        /// <summary>
        /// Shows predefined form
        /// </summary>
        /// <param name="process">Process</param>
        public static void ShowProcessOnTop(Process process)
        {
           // MainWindowHandle is zero when the process has no main window.
           System.IntPtr hwnd = process.MainWindowHandle;
           // A minimised window is restored first, since bringing it to the foreground does not
           // un-minimise it.
           if (IsIconic(hwnd))
           {
               ShowWindow(hwnd, SW_RESTORE);
           }
           // Windows may refuse the foreground change and only flash the taskbar; the result is
           // ignored.
           SetForegroundWindow(hwnd);
        }
    }
}
