using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Infrastructure.Servers;

/// <summary>
/// Decorates every IApiServers: servers the application cannot use (no location, or no VPN
/// protocol it knows) are dropped, and a list with no usable server is refused with an
/// InvalidDataException rather than handed on as an empty list.
/// </summary>
public class ValidatedServers : IApiServers
{
    private readonly IApiServers _servers;
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();

    public ValidatedServers(IApiServers servers)
    {
        _servers = servers;
    }

    public async Task<Server[]> Servers(CancellationToken token)
    {
        var servers = await _servers.Servers(token).ConfigureAwait(false) ?? [];
        var valid = servers.Where(IsValid).ToArray();

        if (valid.Length != servers.Length)
        {
            _log.Warn($"Dropped {servers.Length - valid.Length} of {servers.Length} servers without a location or a known VPN protocol");
        }

        if (valid.Length == 0)
        {
            throw new InvalidDataException("The server list holds no usable server.");
        }

        return valid;
    }

    private static bool IsValid(Server server) =>
        server != null
        && server.Locations is { Length: > 0 }
        && server.Locations[0].Country != null
        && server.Technologies != null
        && server.Protocols().Length > 0;
}
