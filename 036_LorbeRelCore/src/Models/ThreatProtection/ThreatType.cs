namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum ThreatType
    {
        Unknown,
        NotDetected,
        Malwares,

        // Members the application's callers use
        Malware,
        Threat
    }
}
