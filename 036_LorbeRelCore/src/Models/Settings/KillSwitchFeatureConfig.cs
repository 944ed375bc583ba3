/*
 * Two availability flags, one for the persistent kill switch and one for the second firewall
 * implementation.
 */
namespace LorbeRel.Core.Models.Settings;

public class KillSwitchFeatureConfig
{
    public bool IsPersistentKillSwitchAvailable { get; set; }

    public bool IsFirewallV2ImplementationAvailable { get; set; }
}
