namespace FendaTo.Core;

using System;
using System.Management;

public static partial class DevicePropertiesGetter
{
    /// <summary>
    /// Reads one property of the first WMI instance of a class that has it; an empty string when
    /// the query fails or no instance has a value.
    /// </summary>
    private static string GetValueFromManagement(string className, string propertyName)
    {
        try
        {
            using var searcher = new ManagementObjectSearcher($"SELECT {propertyName} FROM {className}");
            foreach (var instance in searcher.Get())
            {
                using (instance)
                {
                    var value = instance[propertyName]?.ToString();
                    if (!string.IsNullOrEmpty(value))
                    {
                        return value;
                    }
                }
            }
        }
        catch (Exception)
        {
            // WMI may be unavailable or the class missing on this system.
        }

        return "";
    }
}
