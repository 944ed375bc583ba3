/*
 * Finds dedicated IP entries in the provider sources: the specialty group whose type is
 * DedicatedIP, and every server tagged DedicatedIP. The matching provider is found by probing
 * IsItemSupported with a freshly created instance.
 */
using System.Linq;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Models.Servers;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class DedicatedIPServerListFetcher : IDedicatedIPServerListFetcher
{
    private readonly IConnectionTargetProvider[] _connectionTargetProviders;

    public DedicatedIPServerListFetcher(IConnectionTargetProvider[] connectionTargetProviders)
    {
        _connectionTargetProviders = connectionTargetProviders;
    }

    public SpecialtyGroup? GetDedicatedIPServersSpecialtyGroup()
    {
        // SingleOrDefault gives null when no provider supports the probe and throws if more than
        // one does. The result is null when there is no such provider or no DedicatedIP group.
        var collection = _connectionTargetProviders.SingleOrDefault(x => x.IsItemSupported(new SpecialtyGroup()));
        return collection?.Source.OfType<SpecialtyGroup>()
            .FirstOrDefault(x => x.Type == ServerGroup.DedicatedIP);
    }

    public Server[] GetDedicatedIPServerList()
    {
        var collection = _connectionTargetProviders.SingleOrDefault(x => x.IsItemSupported(new Server()));
        // With no supporting provider the result is an empty array rather than null.
        return (collection?.Source.OfType<Server>()
               .Where(x => x.Types.Contains(ServerGroup.DedicatedIP))
               .ToArray()) ?? [];
    }
}
