/*
 * Plain current-state snapshot: one VPN flag that starts false and five server strings that start
 * empty rather than null, so readers see an empty string until a setter assigns something else.
 */
#nullable enable
namespace LorbeRel.Core.Models.Analytics;

public class LorbeRelDbCurrentStateAnalyticsContext
{
    public bool CurrentStateIsOnVpn { get; set; }

    public string CurrentStateServerCity { get; set; } = string.Empty;

    public string CurrentStateServerCountry { get; set; } = string.Empty;

    public string CurrentStateServerIp { get; set; } = string.Empty;

    public string CurrentStateServerDomain { get; set; } = string.Empty;

    public string CurrentStateServerGroup { get; set; } = string.Empty;
}
