namespace FendaTo.Core;

using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// Class for additional dll loading. Every moose component should use it in their static constructor
/// </summary>
public static class DllLoader
{
    /// <summary>
    /// Native load from kernel32, so this only works on Windows.
    /// </summary>
    [DllImport("kernel32.dll")]
    private static extern IntPtr LoadLibrary(string dllToLoad);
    
    /// <summary>
    /// Loads dllName from the folder holding the given assembly, not from the working directory.
    /// CodeBase is a URI, so it is turned into a local path first.
    /// </summary>
    public static void Init(Assembly assembly, string dllName)
    {
        var path = assembly.CodeBase;
        var fullPath = Path.Combine(Path.GetDirectoryName(new Uri(path).LocalPath), dllName);
        
        if (LoadLibrary(fullPath) == IntPtr.Zero)
        {
            // Thrown as a type initialization failure so a static constructor calling this fails
            // in the usual way.
            throw new TypeInitializationException(fullPath, null);
        }
    }
}
