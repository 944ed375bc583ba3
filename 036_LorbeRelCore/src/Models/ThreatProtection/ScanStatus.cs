namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum ScanStatus
    {
        NotDetected,
        OnlyFiletypeIdentified,
        Malware,
        ScanCancelled,
        ScanFail,
        NotSupported,
        InfectionRemoved
    }
}
