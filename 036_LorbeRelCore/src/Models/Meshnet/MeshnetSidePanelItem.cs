/*
 * Immutable IMeshnetSidePanelItem. The constructor assigns all ten arguments to get-only
 * properties unchanged, with no validation or defaults, so null strings or a null server pass
 * straight through.
 */
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Meshnet;

public class MeshnetSidePanelItem : IMeshnetSidePanelItem
{
    public MeshnetSidePanelItem(string magicDns, string deviceIp, DeviceType deviceType,
        ServerDescription server, bool isOnline, bool peerAllowsTrafficRouting,
        bool isButtonElement, bool? isRouting, string nickname, string deviceDisplayName)
    {
        MagicDns = magicDns;
        DeviceIp = deviceIp;
        DeviceType = deviceType;
        Server = server;
        IsOnline = isOnline;
        PeerAllowsTrafficRouting = peerAllowsTrafficRouting;
        IsButtonElement = isButtonElement;
        IsRouting = isRouting;
        Nickname = nickname;
        DeviceDisplayName = deviceDisplayName;
    }

    public string MagicDns { get; }

    public string DeviceIp { get; }

    public DeviceType DeviceType { get; }

    public ServerDescription Server { get; }

    public bool IsOnline { get; }

    public bool PeerAllowsTrafficRouting { get; }

    public bool IsButtonElement { get; }

    /// <summary>
    /// Nullable, so it has three states; a null argument is kept as null rather than collapsed to
    /// false.
    /// </summary>
    public bool? IsRouting { get; }

    public string Nickname { get; }

    public string DeviceDisplayName { get; }
}
