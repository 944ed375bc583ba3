/*
 * Reads, writes and deletes registry keys under HKEY_LOCAL_MACHINE. Reads treat a missing key as
 * empty, deletion ignores a missing key, and a write creates the key when it does not exist. Only
 * writes catch exceptions: they wrap the failure in WindowsRegistryAccessException, log it and
 * pass it to the crash reporter instead of throwing. Errors from reads and deletes reach the
 * caller.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using UpdaterWindowsService.Interfaces.CrashReporting;
using UpdaterWindowsService.Interfaces.Registry;
using Melranex.Logging;
using Melranex.Logging.Abstractions;

namespace UpdaterWindowsService.Internals.Registry
{
    public class RegistryManager : IRegistryManager
    {
        private readonly ICrashReporter _crashReporter;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public RegistryManager(ICrashReporter crashReporter)
        {
            _crashReporter = crashReporter;
        }

        /// <summary>
        /// The key is opened read-only. A missing key gives an empty array instead of null, and
        /// only the names of direct children are returned.
        /// </summary>
        public string[] GetSubKeys(string key)
        {
            using RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);
            if (subKey == null)
            {
                return Array.Empty<string>();
            }

            return subKey.GetSubKeyNames();
        }

        public void DeleteSubKey(string keyName, string subKeyName)
        {
            DeleteSubKey($"{keyName}\\\\{subKeyName}");
        }

        public void DeleteSubKey(string keyName)
        {
            // Removes the key and everything under it; the false argument makes a missing key a
            // no-op rather than an error.
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(keyName, false);
        }

        public void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue)
        {
            SetRegistryValue(Microsoft.Win32.Registry.LocalMachine, registryPath, registryKey, registryValue);
        }

        /// <summary>
        /// Opens the key writable and sets the value, or creates the key path when opening returns
        /// null. SetValue picks the registry value type from the object's .NET type.
        /// </summary>
        private void SetRegistryValue(
            RegistryKey registryRoot,
            string registryPath,
            string registryKey,
            object registryValue)
        {
            try
            {
                using var rootKey = registryRoot.OpenSubKey(registryPath, true);
                if (rootKey != null)
                {
                    rootKey.SetValue(registryKey, registryValue);
                    return;
                }

                // CreateSubKey also creates any missing parent keys along the path, so a deep path
                // can be written in one call.
                using var newRootKey = registryRoot.CreateSubKey(registryPath, true);
                newRootKey.SetValue(registryKey, registryValue);
            }
            catch (Exception e)
            {
                const string errorMessage = "Failed to set value in the registry";
                // The failure is reported, not rethrown, so the caller cannot tell from the call
                // itself that the value was not written.
                ReportRegistryAccessError(e, errorMessage, registryRoot, registryPath, registryKey, registryValue);
            }
        }

        /// <summary>
        /// A missing key yields an empty dictionary. Otherwise each value name maps to the object
        /// GetValue returns, whose type follows the stored registry type.
        /// </summary>
        public IDictionary<string, object> GetValues(string keyName, string subKeyName)
        {
            var result = new Dictionary<string, object>();
            using var key = Microsoft.Win32.Registry.LocalMachine
                    .OpenSubKey($"{keyName}\\\\{subKeyName}");
            if (key == null)
            {
                return result;
            }

            foreach (var valueName in key.GetValueNames())
            {
                result[valueName] = key.GetValue(valueName);
            }

            return result;
        }

        private void ReportRegistryAccessError(
            Exception exception,
            string errorMessage,
            RegistryKey registryRoot,
            string registryPath,
            string registryKey,
            object registryValue)
        {
            var registryAccessException = new WindowsRegistryAccessException(errorMessage, exception);
            // The same wrapped exception goes to the log and to the crash reporter, with the
            // original kept as its inner exception.
            _log.Error(errorMessage, registryAccessException);
            _crashReporter.ReportException(registryAccessException);
        }
    }

    /// <summary>
    /// Distinct type for registry write failures; the original exception is kept as InnerException.
    /// </summary>
    internal class WindowsRegistryAccessException : Exception
    {
        public WindowsRegistryAccessException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
