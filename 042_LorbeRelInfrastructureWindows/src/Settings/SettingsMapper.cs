/*
 * Copies settings values from an ISettings object into a SettingsDto, and from a SettingsDto into
 * a WindowsApp.Properties.Settings object. Mapperly, through the Mapper attribute, supplies the
 * bodies of both partial Map methods at build time. Those bodies copy same-named members and skip
 * every member listed in a MapperIgnoreTarget attribute. Both Map methods fill a target instance
 * passed in by the caller rather than creating one. The private helpers are conversions Mapperly
 * can use when a source and target member differ as string and AutoConnectType.
 */
using System;
using System.Collections.Specialized;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using Riok.Mapperly.Abstractions;

namespace LorbeRel.Infrastructure.Windows.Settings;

[Mapper]
internal static partial class SettingsMapper
{
    /// <summary>
    /// Each listed SettingsDto member is left untouched by this Map, so it keeps whatever value it
    /// held before the call. Code that needs those values in the DTO has to set them separately.
    /// </summary>
    [MapperIgnoreTarget(nameof(SettingsDto.CustomDnsServersEnabled))]
    [MapperIgnoreTarget(nameof(SettingsDto.VpnProtocol))]
    [MapperIgnoreTarget(nameof(SettingsDto.RecentServers))]
    [MapperIgnoreTarget(nameof(SettingsDto.KillSwitchApps))]
    [MapperIgnoreTarget(nameof(SettingsDto.CustomDnsHosts))]
    [MapperIgnoreTarget(nameof(SettingsDto.FavoriteServerIds))]
    [MapperIgnoreTarget(nameof(SettingsDto.SplitTunnelingMode))]
    [MapperIgnoreTarget(nameof(SettingsDto.SplitTunnelingApps))]
    [MapperIgnoreTarget(nameof(SettingsDto.LastFocusedMapItemPosition))]
    [MapperIgnoreTarget(nameof(SettingsDto.PeriodicTasksTimes))]
    [MapperIgnoreTarget(nameof(SettingsDto.UseRecommendedProtocol))]
    [MapperIgnoreTarget(nameof(SettingsDto.SelectedAutoConnectTypes))]
    [MapperIgnoreTarget(nameof(SettingsDto.AutoConnectQuery))]
    [MapperIgnoreTarget(nameof(SettingsDto.QuestionnaireCampaigns))]
    [MapperIgnoreTarget(nameof(SettingsDto.ConnectionQuery))]
    [MapperIgnoreTarget(nameof(SettingsDto.CyberSecHosts))]
    [MapperIgnoreTarget(nameof(SettingsDto.UniqueUserAppId))]
    [MapperIgnoreTarget(nameof(SettingsDto.TrustedWifiNetworks))]
    [MapperIgnoreTarget(nameof(SettingsDto.FavoriteMeshnetPeers))]
    [MapperIgnoreTarget(nameof(SettingsDto.DarkWebMonitorEnabledMetaState))]
    public static partial void Map(ISettings settings, SettingsDto settingsDto);

    /// <summary>
    /// SettingsKey, Context, Properties, PropertyValues and Providers are skipped along with the
    /// data members, so the target object's own settings machinery is not assigned from the DTO.
    /// Every other listed member also keeps its previous value on the target.
    /// </summary>
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.KillSwitchApps))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.UniqueUserAppId))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.TrustedWifiNetworks))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.InternetKillSwitchInFullMode))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.UseCustomDns))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.OvpnProtocol))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.Units))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.DnsHosts))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.FavoriteServersIds))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.RecentServers))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.SettingsKey))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.Context))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.Properties))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.PropertyValues))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.SplitTunnelingMode))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.SplitTunnelingApps))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.Providers))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.LastFocusedMapItemPosition))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.PeriodicTasksTimes))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.SelectedAutoConnectTypes))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.AutoConnectQuery))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.QuestionnaireCampaigns))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.ConnectionQuery))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.FavoriteMeshnetPeers))]
    [MapperIgnoreTarget(nameof(WindowsApp.Properties.Settings.DarkWebMonitorEnabledMetaState))]
    public static partial void Map(SettingsDto settingsDto, WindowsApp.Properties.Settings settings);

    /// <summary>
    /// The five known names map directly. Any other string falls to Enum.Parse with ignoreCase
    /// false, so matching is case-sensitive: "off" throws ArgumentException, and null throws
    /// ArgumentNullException. A numeric string such as "7" parses to (AutoConnectType)7 even if no
    /// member has that value.
    /// </summary>
    private static AutoConnectType MapToAutoConnectType(string source) => source switch
    {
        "Off" => AutoConnectType.Off,
        "OnUntrustedWifi" => AutoConnectType.OnUntrustedWifi,
        "OnInsecureWifi" => AutoConnectType.OnInsecureWifi,
        "Ethernet" => AutoConnectType.Ethernet,
        "OnMobileNetworks" => AutoConnectType.OnMobileNetworks,
        _ => (AutoConnectType)Enum.Parse(typeof(AutoConnectType), source, false)
    };

    /// <summary>
    /// This is the inverse of MapToAutoConnectType. The five named values give fixed strings, and
    /// anything else uses ToString, which gives the member name or, for an undefined value such as
    /// (AutoConnectType)7, the text "7". That text parses back to the same value.
    /// </summary>
    private static string MapToString(AutoConnectType source) => source switch
    {
        AutoConnectType.Off => "Off",
        AutoConnectType.OnUntrustedWifi => "OnUntrustedWifi",
        AutoConnectType.OnInsecureWifi => "OnInsecureWifi",
        AutoConnectType.Ethernet => "Ethernet",
        AutoConnectType.OnMobileNetworks => "OnMobileNetworks",
        _ => source.ToString()
    };
    
    private static StringCollection MapToStringCollection(string[] source) => new StringCollection();
}
