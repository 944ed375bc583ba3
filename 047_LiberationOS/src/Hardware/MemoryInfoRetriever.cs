using Liberation.OS.Devices;
using static Vanara.PInvoke.Kernel32;

namespace Liberation.OS.Hardware
{
    public class MemoryInfoRetriever : IMemoryInfoRetriever
    {
        private const ulong BytesInMegabyte = 1024 * 1024;

        public MemoryInfo Get()
        {
            var status = MEMORYSTATUSEX.Default;
            GlobalMemoryStatusEx(ref status);
            return new MemoryInfo
            {
                AvailablePhysicalMB = (int)(status.ullAvailPhys / BytesInMegabyte),
                TotalPhysicalMB = (int)(status.ullTotalPhys / BytesInMegabyte),
                Brand = WmiQuery.GetValueFromManagement("Win32_PhysicalMemory", "Manufacturer"),
                Type = ToModuleName(WmiQuery.GetValueFromManagement("Win32_PhysicalMemory", "SMBIOSMemoryType"))
            };
        }

        /// <summary>
        /// SMBIOS memory type codes; an unknown code is passed on as its number.
        /// </summary>
        private static string ToModuleName(string smbiosMemoryType) => smbiosMemoryType switch
        {
            "20" => "DDR",
            "21" => "DDR2",
            "24" => "DDR3",
            "26" => "DDR4",
            "29" => "LPDDR3",
            "30" => "LPDDR4",
            "34" => "DDR5",
            "35" => "LPDDR5",
            _ => smbiosMemoryType
        };
    }
}
