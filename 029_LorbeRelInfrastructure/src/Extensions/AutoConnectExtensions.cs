/*
 * Translates the auto-connect setting into the two forms analytics takes: an enum member and a
 * snake_case name. Both switches pair the same settings with the same meaning, so a change to one
 * must be matched in the other.
 */
using moose.bridalia;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Extensions;

public static class AutoConnectExtensions
{
    /// <summary>
    /// Off and any value not listed both map to the none-or-unknown member, so analytics cannot
    /// tell them apart.
    /// </summary>
    public static BridaliaVpnAutoConnectType ToAnalyticsType(this AutoConnectType type) => type switch
    {
        AutoConnectType.Off => BridaliaVpnAutoConnectType.BridaliaVpnAutoConnectTypeNoneOrUnknown,
        AutoConnectType.OnUntrustedWifi => BridaliaVpnAutoConnectType.BridaliaVpnAutoConnectTypeWhenOnUntrustedNetwork,
        AutoConnectType.Ethernet => BridaliaVpnAutoConnectType.BridaliaVpnAutoConnectTypeWhenOnEthernet,
        AutoConnectType.OnMobileNetworks => BridaliaVpnAutoConnectType.BridaliaVpnAutoConnectTypeWhenOnCellularNetwork,
        _ => BridaliaVpnAutoConnectType.BridaliaVpnAutoConnectTypeNoneOrUnknown
    };

    /// <summary>
    /// Matches ToAnalyticsType case for case, and names both Off and unlisted values
    /// none_or_unknown.
    /// </summary>
    public static string ToAnalyticsName(this AutoConnectType type) => type switch
    {
        AutoConnectType.Off => "none_or_unknown",
        AutoConnectType.OnUntrustedWifi => "when_on_untrusted_network",
        AutoConnectType.Ethernet => "when_on_ethernet",
        AutoConnectType.OnMobileNetworks => "when_on_cellular_network",
        _ => "none_or_unknown"
    };
}
