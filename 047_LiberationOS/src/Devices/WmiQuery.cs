using System.Linq;
using System.Management;

namespace Liberation.OS.Devices
{
    /// <summary>
    /// Reads one property of a WMI class; the first instance that has the property set wins.
    /// </summary>
    internal static class WmiQuery
    {
        /// <summary>
        /// Gives an empty string when no instance holds a value, so callers can concatenate it.
        /// </summary>
        public static string GetValueFromManagement(string componentName, string fieldName)
        {
            using (var searcher = new ManagementObjectSearcher($"SELECT {fieldName} FROM {componentName}"))
            using (var results = searcher.Get())
            {
                return results.Cast<ManagementBaseObject>()
                           .Select(item => item[fieldName]?.ToString())
                           .FirstOrDefault(value => !string.IsNullOrEmpty(value))
                       ?? string.Empty;
            }
        }
    }
}
