/*
 * Settable data object describing a Meshnet device: its MagicDns name, IP, email, device type,
 * connection type and whether it allows incoming connections.
 */
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Core.Models.Meshnet.Contracts;

public class MeshnetDeviceProxy
{
    public string MagicDns { get; set; }

    public string DeviceIp { get; set; }

    public string Email { get; set; }

    public DeviceType DeviceType { get; set; }

    public MeshnetConnectionType ConnectionType { get; set; }

    public bool AllowIncomingConnections { get; set; }
}
