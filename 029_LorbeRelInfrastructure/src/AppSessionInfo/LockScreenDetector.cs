/*
 * Answers two lock-screen questions with Windows calls. IsWorkstationLocked tries to open and
 * switch to the input desktop, and IsLogonUiRunning looks for LogonUI processes. Both return false
 * on other systems and keep no state between calls.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace LorbeRel.Infrastructure.AppSessionInfo;

/// <summary>
/// Reads the lock state of the interactive desktop: a locked workstation does not let the input
/// desktop be switched to. Off Windows nothing is locked.
/// </summary>
public class LockScreenDetector : ILockScreenDetector
{
    private const uint DesktopSwitchDesktop = 0x0100;

    public bool IsWorkstationLocked()
    {
        if (!OperatingSystem.IsWindows())
        {
            return false;
        }

        // Only the switch right is requested. A desktop that cannot be opened at all is taken as
        // locked.
        var desktop = OpenInputDesktop(0, false, DesktopSwitchDesktop);
        if (desktop == IntPtr.Zero)
        {
            return true;
        }

        try
        {
            // The handle is closed in the finally block whether or not the switch succeeded.
            return !SwitchDesktop(desktop);
        }
        finally
        {
            CloseDesktop(desktop);
        }
    }

    public bool IsLogonUiRunning()
    {
        if (!OperatingSystem.IsWindows())
        {
            return false;
        }

        var processes = Process.GetProcessesByName("LogonUI");
        foreach (var process in processes)
        {
            // The Process objects are disposed right away; the array's Length is still valid
            // afterwards.
            process.Dispose();
        }

        return processes.Length > 0;
    }

    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr OpenInputDesktop(uint flags, bool inherit, uint desiredAccess);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool SwitchDesktop(IntPtr desktop);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool CloseDesktop(IntPtr desktop);
}
