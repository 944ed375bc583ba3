/*
 * Holds one file's scan outcome: its name, path, status and details.
 */
namespace LorbeRel.Core.Models.ThreatProtection
{
    public class ScanResult
    {
        public string FileName { get; set; }
        public string Path { get; set; }
        public ScanStatus Status { get; set; }
        public ScanDetails Details { get; set; }
    }
}
