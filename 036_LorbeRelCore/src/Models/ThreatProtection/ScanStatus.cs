/*
 * Lists scan outcomes; NotDetected is zero, and values follow declaration order, so inserting
 * renumbers later members.
 */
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
        InfectionRemoved,

        // Members the application's callers use
        Phishing,
        Pwned,
        Webshield
    }
}
