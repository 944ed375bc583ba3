// Stand-in for the DeviceId.Windows package (not served here): only the members the project calls.
// The machine GUID is read from the registry, as the package does.
using System;
using DeviceId.Components;
using DeviceId.Windows;
using Microsoft.Win32;

namespace DeviceId.Windows
{
    /// <summary>
    /// Adds Windows-only components to the DeviceIdBuilder it wraps.
    /// </summary>
    public class WindowsDeviceIdBuilder
    {
        public WindowsDeviceIdBuilder(DeviceIdBuilder baseBuilder)
        {
            BaseBuilder = baseBuilder;
        }

        public DeviceIdBuilder BaseBuilder { get; }

        public WindowsDeviceIdBuilder AddComponent(string name, IDeviceIdComponent component)
        {
            BaseBuilder.AddComponent(name, component);
            return this;
        }
    }
}

namespace DeviceId
{
    public static class WindowsDeviceIdBuilderExtensions
    {
        /// <summary>
        /// Runs the Windows part of the builder only when running on Windows.
        /// </summary>
        public static DeviceIdBuilder OnWindows(this DeviceIdBuilder builder, Action<WindowsDeviceIdBuilder> windowsBuilderConfiguration)
        {
            if (OperatingSystem.IsWindows())
            {
                windowsBuilderConfiguration?.Invoke(new WindowsDeviceIdBuilder(builder));
            }

            return builder;
        }

        /// <summary>
        /// The MachineGuid value under HKLM\SOFTWARE\Microsoft\Cryptography (64-bit view).
        /// </summary>
        public static WindowsDeviceIdBuilder AddMachineGuid(this WindowsDeviceIdBuilder builder)
        {
            return builder.AddComponent("MachineGuid", new DeviceIdComponent(ReadMachineGuid));
        }

        private static string ReadMachineGuid()
        {
            if (!OperatingSystem.IsWindows())
            {
                return null;
            }

            using var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            using var key = root.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography", false);
            return key?.GetValue("MachineGuid") as string;
        }
    }
}
