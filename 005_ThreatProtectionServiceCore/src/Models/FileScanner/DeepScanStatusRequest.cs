/*
 * Request model holding one flag, Enabled, for deep scan status.
 */
namespace ThreatProtectionService.Core.Models.FileScanner
{
    public class DeepScanStatusRequest
    {
        public bool Enabled { set; get; }
    }
}
