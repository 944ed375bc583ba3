/*
 * Defines the connection preferences section and its migration id. Only
 * IsFastestChosenForPreferredLocation has a default; the arrays and the query start null, and the
 * facade replaces those nulls with Off, a Standard group query or an empty array.
 */
using BrareVan.Infrastructure.Settings;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Settings;

[ConfigDto(Key = ConnectionPreferencesConfig.SectionKey, Prefix = ConnectionPreferencesConfig.SectionKey)]
public class ConnectionPreferencesConfig
{
    public const string SectionKey = "ConnectionPreferences";
    public const string MigrationId = "9b7e6a3c-4d2f-4c1e-9a8b-5f0d2e7c1a64";

    public AutoConnectType[] SelectedAutoConnectTypes { get; set; }

    public bool IsFastestChosenForPreferredLocation { get; set; } = true;

    public VpnServerQuery PreferredLocationQuery { get; set; }

    public string[] TrustedWifiNetworks { get; set; }
}
