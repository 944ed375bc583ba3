using System;
using System.Runtime.InteropServices;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// The main window's saved placement, laid out as Win32's WINDOWPLACEMENT so it can be passed to
/// GetWindowPlacement and SetWindowPlacement as is.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential)]
public class WindowPlacement
{
    public int Length;
    public int Flags;
    public int ShowCommand;
    public Point MinPosition;
    public Point MaxPosition;
    public Rect NormalPosition;

    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Point
    {
        public int X;
        public int Y;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
