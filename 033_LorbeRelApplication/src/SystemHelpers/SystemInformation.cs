/*
 * Reads the system double-click time through GetDoubleClickTime from user32 and turns its
 * millisecond value into a TimeSpan; this works on Windows only.
 */
using System;
using System.Runtime.InteropServices;

namespace LorbeRel.Application.SystemHelpers;

public static class SystemInformation
{
    [DllImport("user32.dll")]
    private static extern uint GetDoubleClickTime();

    private static int GetDoubleClickIntervalMilliseconds()
    {
        return (int)GetDoubleClickTime();
    }

    public static TimeSpan GetDoubleClickInterval() =>
        TimeSpan.FromMilliseconds(GetDoubleClickIntervalMilliseconds());
}
