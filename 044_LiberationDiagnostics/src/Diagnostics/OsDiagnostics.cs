/*
 * Builds a list of operating system facts: version, edition, memory, .NET version, system id,
 * secure boot state and a per-drive disk space report. Each entry is a labelled line ending in a
 * carriage return and line feed. GetOsInfo is an iterator, so the values are read only when the
 * returned sequence is enumerated.
 */
using Liberation.Diagnostics.Internal.Native;
using Liberation.OS;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Diagnostics
{
    public class OsDiagnostics : IDiagnostics
    {
        public async Task<IEnumerable<string>> Output()
        {
            return GetOsInfo();
        }

        private static string GetAvailableDiskSpaceInfo()
        {
            var builder = new StringBuilder();
            foreach (var drive in DriveInfo.GetDrives())
            {
                builder.AppendLine("Drive " + drive.Name);
                builder.AppendLine($"  Drive type: {drive.DriveType}");
                // Label, format and sizes are read only for ready drives, because DriveInfo throws
                // for drives that are not ready, such as an empty removable drive. Those drives
                // get just their name and type.
                if (drive.IsReady)
                {
                    builder.AppendLine("  Volume label: " + drive.VolumeLabel);
                    builder.AppendLine("  File system: " + drive.DriveFormat);
                    // Integer division truncates bytes to whole MiB, so 1,610,612,736 bytes
                    // becomes 1536, right-aligned in a 15-character column.
                    builder.AppendLine($"  Available space to current user:{drive.AvailableFreeSpace / 1024 / 1024,15} MB");
                    builder.AppendLine($"  Total available space:          {drive.TotalFreeSpace / 1024 / 1024,15} MB");
                    builder.AppendLine($"  Total size of drive:            {drive.TotalSize / 1024 / 1024,15} MB");
                }
            }

            return builder.ToString();
        }

        private string GetFriendlyRamUsedInformation()
        {
            var physicalAvailableMemoryInMiB = PerformanceInfo.GetPhysicalAvailableMemoryInMiB();
            var totalMemoryInMiB = PerformanceInfo.GetTotalMemoryInMiB();

            // Formats available physical MiB over total MiB, for example '4096/16384'.
            return $"{physicalAvailableMemoryInMiB}/{totalMemoryInMiB}";
        }

        private IEnumerable<string> GetOsInfo()
        {
            yield return "OS Version: " + System.Environment.OSVersion + "\r\n";
            yield return "Friendly OS Name: " + OSInfo.GetFriendlyOSName() + "\r\n";
            yield return "OS Edition: " + OSInfo.GetOSEdition() + "\r\n";
            yield return "RAM Used: " + GetFriendlyRamUsedInformation() + "\r\n";
            yield return "Installed .NET Version: " + OSInfo.GetInstalledNETVersion() + "\r\n";
            yield return "System Id: " + OSInfo.GetFriendlySystemIdentification() + "\r\n";
            yield return $"Secure boot enabled: {OSInfo.IsSecureBootEnabled()}\r\n";
            yield return "Available disk space info: " + GetAvailableDiskSpaceInfo() + "\r\n";
        }
    }
}
