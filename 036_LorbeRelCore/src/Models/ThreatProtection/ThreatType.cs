namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum ThreatType
    {
        Unknown,
        NotDetected,
        Malwares
    }
}
