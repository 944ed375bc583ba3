using System;
using Microsoft.Win32;

namespace Liberation.OS.WindowsRegistry
{
    /// <summary>
    /// Reads and writes values under the registry roots; writes create a missing key.
    /// </summary>
    public class WindowsRegistryManager : IRegistryManager
    {
        public object GetLocalMachineRegistryValue(string registryPath, string registryKey, object defaultValue = null) =>
            GetValue(Registry.LocalMachine, registryPath, registryKey, defaultValue);

        public void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue) =>
            SetValue(Registry.LocalMachine, registryPath, registryKey, registryValue);

        public object GetCurrentUserRegistryValue(string registryPath, string registryKey, object defaultValue = null) =>
            GetValue(Registry.CurrentUser, registryPath, registryKey, defaultValue);

        public void SetCurrentUserRegistryValue(string registryPath, string registryKey, object registryValue) =>
            SetValue(Registry.CurrentUser, registryPath, registryKey, registryValue);

        public object GetUsersRegistryValue(string registryPath, string registryKey, object defaultValue = null) =>
            GetValue(Registry.Users, registryPath, registryKey, defaultValue);

        public void SetUsersRegistryValue(string registryPath, string registryKey, object registryValue) =>
            SetValue(Registry.Users, registryPath, registryKey, registryValue);

        public string[] GetLocalMachineSubKeys(string registryPath) => GetSubKeys(Registry.LocalMachine, registryPath);

        public string[] GetCurrentUserSubKeys(string registryPath) => GetSubKeys(Registry.CurrentUser, registryPath);

        public void CreateClassesRootRegistrySubkey(string registryPath, string registryKey)
        {
            using var key = Registry.ClassesRoot.CreateSubKey(registryPath + "\\" + registryKey, true);
        }

        public void SetClassesRootRegistryValue(string registryPath, string registryKey, object registryValue) =>
            SetValue(Registry.ClassesRoot, registryPath, registryKey, registryValue);

        public object GetClassesRootRegistryValue(string registryPath, string registryKey, object defaultValue = null) =>
            GetValue(Registry.ClassesRoot, registryPath, registryKey, defaultValue);

        public void DeleteClassesRootRegistrySubKeyTree(string registryKey) =>
            Registry.ClassesRoot.DeleteSubKeyTree(registryKey, false);

        private static object GetValue(RegistryKey root, string registryPath, string registryKey, object defaultValue)
        {
            try
            {
                using var key = root.OpenSubKey(registryPath, false);
                return key?.GetValue(registryKey, defaultValue) ?? defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        private static void SetValue(RegistryKey root, string registryPath, string registryKey, object registryValue)
        {
            using var key = root.CreateSubKey(registryPath, true);
            key.SetValue(registryKey, registryValue);
        }

        /// <summary>
        /// A missing key gives an empty array.
        /// </summary>
        private static string[] GetSubKeys(RegistryKey root, string registryPath)
        {
            using var key = root.OpenSubKey(registryPath, false);
            return key?.GetSubKeyNames() ?? Array.Empty<string>();
        }
    }
}
