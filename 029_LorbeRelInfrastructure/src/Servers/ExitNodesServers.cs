/*
 * Lists meshnet peers as server descriptions. It reads the devices from the meshnet service,
 * treating null as none. It keeps the remote devices that allow traffic routing and have a public
 * key, wraps each in an ExitNode and returns what Describe produces. The array is rebuilt on every
 * call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Infrastructure.Meshnet;

namespace LorbeRel.Infrastructure.Servers;

/// <summary>
/// The meshnet peers this device can route its traffic through, described as exit-node servers.
/// </summary>
public class ExitNodesServers : IExitNodesServers
{
    private readonly IMeshnetServiceDevices _meshnetDevices;
    private readonly IVpnConnectionService _vpnConnectionService;

    public ExitNodesServers(IMeshnetServiceDevices meshnetDevices, IVpnConnectionService vpnConnectionService)
    {
        _meshnetDevices = meshnetDevices;
        _vpnConnectionService = vpnConnectionService;
    }

    public async Task<IEnumerable<ServerDescription>> Servers()
    {
        var devices = await _meshnetDevices.Devices().ConfigureAwait(false) ?? [];

        // The display name falls back to the MagicDns name when the nickname is null or empty.
        // Each ExitNode gets the shared connection service and the device type mapped through
        // ServersMapper.
        return devices
            .Where(device => !device.IsLocal && device.PeerAllowsTrafficRouting && !string.IsNullOrEmpty(device.PublicKey))
            .Select(device => new ExitNode(
                    string.IsNullOrEmpty(device.Nickname) ? device.MagicDns : device.Nickname,
                    device.DeviceIp,
                    device.PublicKey,
                    device.PeerAllowsLocalNetworkAccess,
                    _vpnConnectionService,
                    ServersMapper.Map(device.DeviceType))
                .Describe())
            .ToArray();
    }
}
