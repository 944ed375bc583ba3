/*
 * Settable user-preference flags plus a nullable DNS meta string, with no logic; every flag starts
 * false and the meta string starts null.
 */
#nullable enable
namespace LorbeRel.Core.Models.Analytics;

public class LorbeRelDbAnalyticsContext
{
    public bool UserPreferencesCustomDnsEnabled { get; set; }

    public string? UserPreferencesCustomDnsMeta { get; set; }

    public bool UserPreferencesLocalNetworkDiscoveryAllowed { get; set; }

    public bool UserPreferencesThreatProtectionLiteEnabled { get; set; }

    public bool UserPreferencesPrivateNetworkEnabled { get; set; }

    public bool DnsFilteringEnabled { get; set; }
}
