/*
 * Mutable pair of antivirus name and status strings, both set by the constructor and settable
 * later.
 */
namespace LorbeRel.Core.Models.ThreatProtection.Initiator
{
    public class AntivirusInfo
    {
        public string Name { get; set; }

        public string Status { get; set; }

        public AntivirusInfo(string name, string status)
        {
            Name = name;
            Status = status;
        }
    }
}
