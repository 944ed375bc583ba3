/*
 * Returns the first dedicated IP server the user has bought, or null when there is none.
 */
using LorbeRel.Core.Interfaces.Servers;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.Servers.DedicatedIP;

public class DedicatedIpServerProvider(IServerStore serverStore) : IDedicatedIpServerProvider
{
    public async Task<LorbeRel.Core.Models.Servers.ServerDescription?> GetConnectableDedicatedIpServer()
    {
        // ConfigureAwait(false) lets the continuation run off the caller's context.
        var dedicatedIPServers = await serverStore.GetUserBoughtDedicatedIpServers().ConfigureAwait(false);
        return dedicatedIPServers.FirstOrDefault();
    }
}
