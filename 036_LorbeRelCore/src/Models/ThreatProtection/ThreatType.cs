namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum ThreatType
    {
        Unknown,
        NotDetected,
        Malwares,

        // Members the application's callers use; Malware is the service's name for Malwares (its
        // history maps by name).
        Malware = Malwares,
        Threat
    }
}
