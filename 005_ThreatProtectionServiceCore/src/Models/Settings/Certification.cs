/*
 * Mutable holder pairing a public string with a private string.
 */
namespace ThreatProtectionService.Core.Models.Settings
{
    public class Certification
    {
        public string Public { get; set; }
        public string Private { get; set; }
    }
}
