using System;
using System.Linq;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Servers;

public static class ServerProtocolExtensions
{
    private const string PortMetadataName = "port";

    /// <summary>
    /// The protocols the server's technologies are connected with; unknown technologies are left
    /// out.
    /// </summary>
    public static VpnProtocol[] Protocols(this Server server)
        => server.Technologies
            .Select(technology => technology.Type.ToVpnProtocol())
            .Where(protocol => protocol != VpnProtocol.None)
            .Distinct()
            .ToArray();

    /// <summary>
    /// The port the technology of that protocol lists in its "port" metadata; null when the server
    /// has no such technology or no readable port.
    /// </summary>
    public static int? GetProtocolPort(this Server server, VpnProtocol protocol)
    {
        var port = server.Technologies
            .Where(technology => technology.Type.ToVpnProtocol() == protocol)
            .SelectMany(technology => technology.Metadata)
            .FirstOrDefault(metadata => string.Equals(metadata.Name, PortMetadataName, StringComparison.OrdinalIgnoreCase))?
            .Value;

        return int.TryParse(port, out var value) ? value : null;
    }
}
