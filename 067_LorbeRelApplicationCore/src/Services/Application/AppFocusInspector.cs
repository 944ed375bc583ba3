/*
 * Checks whether the foreground window belongs to this process: Win32 gives the foreground window
 * handle, then the id of the process that owns that window, and that id is compared with the
 * current process id.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace LorbeRel.Application.Core.Services.Application
{
    public class AppFocusInspector
    {
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

        public static bool ApplicationIsInFocus()
        {
            var currentProcessId = Process.GetCurrentProcess().Id;
            var windowHandle = GetForegroundWindow();
            // A zero handle means there is no foreground window, so focus is reported as absent.
            if (windowHandle == IntPtr.Zero)
            {
                return false;
            }
            GetWindowThreadProcessId(windowHandle, out var processId);

            return processId == currentProcessId;
        }
    }
}
