/*
 * Holds the internet kill switch flag under the service settings key, not the local key that
 * several other configs here use.
 */
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

[ConfigDto(Key = InternetKillSwitchConfig.SettingsKey, Prefix = InternetKillSwitchConfig.SectionKey)]
public class InternetKillSwitchConfig
{
    public const string SettingsKey = "service";
    public const string SectionKey = "InternetKillSwitch";

    public bool IsEnabled { get; set; }
}
