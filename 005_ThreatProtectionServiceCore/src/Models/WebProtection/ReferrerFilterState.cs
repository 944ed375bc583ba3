namespace ThreatProtectionService.Core.Models.WebProtection;

/// <summary>
/// Filter state of a detected URL as the web protection library reports it; both whitelisted
/// states mean the user allowed the URL.
/// </summary>
public enum ReferrerFilterState
{
    None,
    WhitelistedAllowed,
    WhitelistedRedirected
}
