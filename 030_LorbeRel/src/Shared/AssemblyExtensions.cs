/*
 * Reads the version and location of the process's entry assembly through reflection. Each call
 * queries the assembly again, and EntryAssemblyDirectory strips the file name from the location.
 */
using System;
using System.IO;
using System.Reflection;

namespace LorbeRel.Shared;

internal static class AssemblyExtensions
{
    public static string EntryAssemblyVersion()
    {
        return Assembly.GetEntryAssembly().GetName().Version.ToString();
    }

    public static Version EntryAssemblyVersionObject()
    {
        return Assembly.GetEntryAssembly().GetName().Version;
    }

    public static string EntryAssemblyLocation()
    {
        return Assembly.GetEntryAssembly().Location;
    }

    public static string EntryAssemblyDirectory()
    {
        return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
    }
}
