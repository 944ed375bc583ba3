/*
 * Kill-switch preference flag and optional meta string, held as plain settable properties.
 */
namespace LorbeRel.Core.Models.Analytics;

public class LorbeRelDbKillSwitchAnalyticsContext
{
    public bool UserPreferencesKillSwitchEnabled { get; set; }

    public string? UserPreferencesKillSwitchEnabledMeta { get; set; }
}
