/*
 * Wraps a Recent model for display in the recents list. It passes through the name, type and
 * server names, derives a flag from the country code, and picks an icon by recent type. A flag is
 * shown only for country, city and region entries.
 */
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Models.RecentsServers;

namespace LorbeRel.Application.ViewModels.Servers.Recents;

public class RecentsEntry : PropertyChangedBase
{
    private readonly Recent _recent;

    public RecentsEntry(Recent recent)
    {
        _recent = recent;
    }

    public Recent Recent => _recent;

    public string Name => _recent.Name;

    public RecentType Type => _recent.Type;

    public string? PrimaryServerName => _recent.PrimaryServerName;

    public string? SecondaryServerName => _recent.SecondaryServerName;

    /// <summary>
    /// A null country code is looked up as the text "None" rather than as null.
    /// </summary>
    public FlagType Flag => (_recent.CountryCode ?? "None").GetValueFromDescription<FlagType>();

    public IconTypes Icon => GetIcon();

    public bool ShowFlag => _recent.Type is RecentType.Country or RecentType.City or RecentType.Region;

    private IconTypes GetIcon()
    {
        switch (_recent.Type)
        {
            case RecentType.Meshnet: return IconTypes.Only;
            case RecentType.Specialty:
            case RecentType.Obfuscated:
            case RecentType.P2P:
            case RecentType.DoubleVpn: return GetServerGroupIcon();
            case RecentType.MeshnetOs: return GetMeshnetOsIcon();
            default: return IconTypes.Africa;
        }
    }
    
    /// <summary>
    /// Falls back to IconTypes.Pear when the connect parameters or the direct server are absent.
    /// </summary>
    private IconTypes GetMeshnetOsIcon() => _recent?.UiConnectParameters?.DirectServerToConnect?.ServerConnectRelatedInfo.MeshnetOsType.ToIcon24Types() ?? IconTypes.Pear;

    private IconTypes GetServerGroupIcon() => _recent?.UiConnectParameters?.Query.ServerGroup.ToIcon24Types() ?? IconTypes.Africa;

    /// <summary>
    /// Returns an empty string instead of the default type name.
    /// </summary>
    public override string ToString()
    {
        return string.Empty;
    }
}
