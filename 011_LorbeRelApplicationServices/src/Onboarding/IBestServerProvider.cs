/*
 * Starts a best-server fetch for a query and token, and returns a ServerDescription that may be
 * null.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Services.Onboarding;

public interface IBestServerProvider
{
    Task InitializeBestServerFetch(VpnServerQuery query, CancellationToken token);

    Task<ServerDescription?> GetBestServer();
}
