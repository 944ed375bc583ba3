/*
 * Reads hardware and system identifiers from WMI classes and joins five of them (manufacturer,
 * model, motherboard serial, processor id and machine UUID) into a labelled string, which is
 * hashed into a device fingerprint. The string and the hash are each built on first request and
 * then reused for the life of the process.
 */
using System;
using System.Management;

namespace Core.Package
{
    public static partial class DevicePropertiesGetter
    {
        /// <summary>
        /// The order and labels here fix the input to the hash, so changing either changes every
        /// fingerprint. OS, time zone and screen resolution are not part of it.
        /// </summary>
        private static readonly Lazy<string> DeviceAttributes = new Lazy<string>(() => 
            "mf:" +
            Manufacturer() +
            ",model:" +
            Model() +
            ",mb:" +
            MotherboardId() +
            ",pid:" +
            CpuId() +
            ",mid:" +
            MachineId());

        /// <summary>
        /// Reading DeviceAttributes.Value forces the attribute string on first use, so both values
        /// are computed at most once.
        /// </summary>
        private static readonly Lazy<string> DeviceFingerprint = new Lazy<string>(() => FendaTo.Core.HashingString.GetHashSha1(DeviceAttributes.Value));

        public static string Manufacturer() => GetValueFromManagement("Win32_ComputerSystem", "Manufacturer");
        public static string Model() => GetValueFromManagement("Win32_ComputerSystem", "Model");
        public static string CpuId() => GetValueFromManagement("Win32_Processor", "ProcessorId");
        public static string MachineId() => GetValueFromManagement("Win32_ComputerSystemProduct", "UUID");
        public static string OS() => Environment.OSVersion.VersionString ?? "";
        public static string TimeZone() => TimeZoneInfo.Local.Id;
        public static string MotherboardId() => GetValueFromManagement("Win32_BaseBoard", "SerialNumber");
        public static string GetDeviceAttributes() => DeviceAttributes.Value;
        public static string DeviceFingerPrint() => DeviceFingerprint.Value;

        /// <summary>
        /// Joins the two WMI values as width x height, so 1920 and 1080 give "1920x1080".
        /// </summary>
        public static string MainScreenResolution()
        {
            var horizontalResolution = GetValueFromManagement("Win32_VideoController", "CurrentHorizontalResolution");
            var verticalResolution = GetValueFromManagement("Win32_VideoController", "CurrentVerticalResolution");
            return horizontalResolution + "x" + verticalResolution;
        }
    }
}
