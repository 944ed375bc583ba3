/*
 * Convenience overload that starts the best-server fetch with a default-constructed VpnServerQuery
 * instead of a caller-supplied one.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Services.Onboarding;

public static class BestServerProviderExtensions
{
    public static async Task InitializeBestServerFetch(this IBestServerProvider provider, CancellationToken token)
    {
        await provider.InitializeBestServerFetch(new VpnServerQuery(), token);
    }
}
