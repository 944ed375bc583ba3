/*
 * Wraps a recent-connection record for display in the tray list, passing its fields through
 * read-only and deriving a flag and an icon from it. The flag comes from the country code, and the
 * icon is chosen by the record's type. Meshnet devices take their icon from the device OS, and
 * server-group recents take theirs from the query's server group. Each of these falls back to a
 * fixed default icon when the data behind it is null.
 */
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.RecentsServers;

namespace LorbeRel.Application.ViewModels.Servers.Recents.Tray;

public class RecentViewModel : PropertyChangedBase
{
    private readonly Recent _recent;

    public RecentViewModel(Recent recent) => _recent = recent;

    public Recent Recent => _recent;
    public string Name => _recent.Name;
    public RecentType Type => _recent.Type;
    public string PrimaryServerName => _recent.PrimaryServerName;
    public string SecondaryServerName => _recent.SecondaryServerName;
    /// <summary>
    /// A null country code becomes "None" before it is looked up as a FlagType by description.
    /// </summary>
    public FlagType Flag => (_recent.CountryCode ?? "None").GetValueFromDescription<FlagType>();
    public IconTypes Icon => GetIcon();
    public bool ShowFlag => _recent.Type is RecentType.Country or RecentType.CountryCity or RecentType.City;

    private IconTypes GetIcon()
    {
        // The discard arm catches every type not listed, so any recent that is not quick-connect,
        // location-based or a meshnet device gets a server-group icon.
        return _recent.Type switch
        {
            RecentType.Quickconnect => IconTypes.Lightning,
            RecentType.Country or RecentType.CountryCity or RecentType.City => IconTypes.BulletpointServer,
            RecentType.MeshnetDevice => GetMeshnetOsIcon(),
            _ => GetServerGroupIcon(),
        };
    }

    /// <summary>
    /// If the recent, its connect parameters or the direct server is null, the chain yields null
    /// and the generic Device icon is used.
    /// </summary>
    private IconTypes GetMeshnetOsIcon() =>
        _recent?.UiConnectParameters?.DirectServerToConnect?.ServerConnectRelatedInfo.MeshnetOsType.ToIconTypes()
        ?? IconTypes.Device;

    private IconTypes GetServerGroupIcon() =>
        _recent?.UiConnectParameters?.Query.ServerGroup.ToIconTypes()
        ?? IconTypes.BulletpointServer;
}
