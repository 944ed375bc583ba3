/*
 * Settings DTO under the KillSwitch prefix of the service key, holding an on/off flag and the
 * covered apps.
 */
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

[ConfigDto(Key = "service", Prefix = SectionKey)]
public class AppKillSwitchConfig
{
    public const string SectionKey = "KillSwitch";
    public const string MigrationId = "8b4d1c6e-2f37-4a95-9e0b-5c7a3d2f8e41";

    public bool IsEnabled { get; set; }

    public KillSwitchApp[] Apps { get; set; }
}
