namespace ThreatProtection.Contracts.WebProtection;

/// <summary>
/// The web filter library's category names as the service groups its statistics.
/// </summary>
public enum ManglerCategory
{
    Ad,
    Spy,
    Malicious,
    Fraud
}
