/*
 * Converts between the stored Windows application settings (WindowsApp.Properties.Settings) and
 * SettingsDto in both directions through two AutoMapper maps. Members that share a name and type
 * are copied automatically. The custom-DNS flag is bridged between its two different names, and
 * the connection intent and localization culture are mapped explicitly. Every other listed member
 * is ignored in that direction, so these maps never read or write it.
 */
using LorbeRel.Core.Models.Map;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Core.Models.Vpn;
using AutoMapper;
using Newtonsoft.Json;
using LorbeRel.Core.Vpn;

namespace LorbeRel.Infrastructure.Windows.Settings
{
    /// <summary>
    /// An AutoMapper profile: both maps are registered when an instance is constructed, and they
    /// only take effect once the profile is added to a mapper configuration.
    /// </summary>
    public class SettingsProfile : Profile
    {
        /// <summary>
        /// The constructor is the only place the maps are defined. A DTO or settings member added
        /// later with no same-named counterpart needs a line here, or AutoMapper's configuration
        /// validation reports it as unmapped.
        /// </summary>
        public SettingsProfile()
        {
            // This is the read direction, from the settings object to the DTO. An ignored DTO
            // member is never set by this map, so on a newly created DTO it keeps its initial
            // value. Example: CustomDnsServersEnabled takes UseCustomDns, so a stored true becomes
            // true on the DTO, while RecentServers stays untouched.
            CreateMap<WindowsApp.Properties.Settings, SettingsDto>()
                .ForMember(x => x.VpnProtocol, opt => opt.Ignore())
                .ForMember(x => x.VpnTechnology, opt => opt.Ignore())
                .ForMember(x => x.RecentServers, opt => opt.Ignore())
                .ForMember(x => x.KillSwitchApps, opt => opt.Ignore())
                .ForMember(x => x.CustomDnsHosts, opt => opt.Ignore())
                .ForMember(x => x.CyberSecHosts, opt => opt.Ignore())
                .ForMember(x => x.CustomDnsServersEnabled, opt => opt.MapFrom(y => y.UseCustomDns))
                .ForMember(x => x.FavoriteServerIds, opt => opt.Ignore())
                .ForMember(x => x.ConnectionIntentType, opt => opt.MapFrom(y => y.ConnectionIntentType))
                .ForMember(x => x.ConnectionIntentGroup, opt => opt.MapFrom(y => y.ConnectionIntentGroup))
                .ForMember(x => x.LocalizationCulture, opt => opt.MapFrom(y => y.LocalizationCulture))
                .ForMember(x => x.SplitTunnelingMode, opt => opt.Ignore())
                .ForMember(x => x.SplitTunnelingApps, opt => opt.Ignore())
                .ForMember(x => x.LastFocusedMapItemPosition, opt => opt.Ignore())
                .ForMember(x => x.PeriodicTasksTimes, opt => opt.Ignore())
                .ForMember(x => x.BreachScannerEnabled, opt => opt.Ignore())
                // Stored as text or a string collection but typed on the DTO, as the Mapperly
                // SettingsMapper also leaves them out.
                .ForMember(x => x.SelectedAutoConnectTypes, opt => opt.Ignore())
                .ForMember(x => x.AutoConnectQuery, opt => opt.Ignore())
                .ForMember(x => x.ConnectionQuery, opt => opt.Ignore())
                .ForMember(x => x.QuestionnaireCampaigns, opt => opt.Ignore())
                .ForMember(x => x.FavoriteMeshnetPeers, opt => opt.Ignore())
                .ForMember(x => x.DarkWebMonitorEnabledMetaState, opt => opt.Ignore());
            
            // This is the write direction, from the DTO to the settings object. It is not an exact
            // mirror of the read map. Units is ignored only here, and the settings-side members
            // SettingsKey, Context, Properties, PropertyValues and Providers are excluded so the
            // mapping never overwrites them. UseCustomDns takes CustomDnsServersEnabled, the
            // reverse of the rename above.
            CreateMap<SettingsDto, WindowsApp.Properties.Settings>()
                .ForMember(x => x.OvpnProtocol, opt => opt.Ignore())
                .ForMember(x => x.VpnTechnology, opt => opt.Ignore())
                .ForMember(x => x.Units, opt => opt.Ignore())
                .ForMember(x => x.UseCustomDns, opt => opt.MapFrom(y => y.CustomDnsServersEnabled))
                .ForMember(x => x.DnsHosts, opt => opt.Ignore())
                .ForMember(x => x.FavoriteServersIds, opt => opt.Ignore())
                .ForMember(x => x.RecentServers, opt => opt.Ignore())
                .ForMember(x => x.ConnectionIntentType, opt => opt.MapFrom(y => y.ConnectionIntentType))
                .ForMember(x => x.ConnectionIntentGroup, opt => opt.MapFrom(y => y.ConnectionIntentGroup))
                .ForMember(x => x.LocalizationCulture, opt => opt.MapFrom(y => y.LocalizationCulture))
                .ForMember(x => x.SettingsKey, opt => opt.Ignore())
                .ForMember(x => x.Context, opt => opt.Ignore())
                .ForMember(x => x.Properties, opt => opt.Ignore())
                .ForMember(x => x.PropertyValues, opt => opt.Ignore())
                .ForMember(x => x.SplitTunnelingMode, opt => opt.Ignore())
                .ForMember(x => x.SplitTunnelingApps, opt => opt.Ignore())
                .ForMember(x => x.Providers, opt => opt.Ignore())
                .ForMember(x => x.LastFocusedMapItemPosition, opt => opt.Ignore())
                .ForMember(x => x.PeriodicTasksTimes, opt => opt.Ignore())
                .ForMember(x => x.BreachScannerEnabled, opt => opt.Ignore())
                .ForMember(x => x.SelectedAutoConnectTypes, opt => opt.Ignore())
                .ForMember(x => x.AutoConnectQuery, opt => opt.Ignore())
                .ForMember(x => x.ConnectionQuery, opt => opt.Ignore())
                .ForMember(x => x.QuestionnaireCampaigns, opt => opt.Ignore())
                .ForMember(x => x.FavoriteMeshnetPeers, opt => opt.Ignore())
                .ForMember(x => x.DarkWebMonitorEnabledMetaState, opt => opt.Ignore());
        }
    }
}
