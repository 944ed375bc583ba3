using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Authentication;

public static class UserTokenProviderExtensions
{
    /// <summary>
    /// True when the provider hands out a usable token, renewing it first if it must; a provider
    /// that cannot (no stored sign-in, a failed renewal) answers false instead of throwing.
    /// </summary>
    public static async Task<bool> TryFetchRenewalToken(this IUserTokenProvider provider, CancellationToken ct = default)
    {
        try
        {
            return !string.IsNullOrEmpty(await provider.GetCurrentTokenAsync(false, ct).ConfigureAwait(false));
        }
        catch (Exception e) when (e is not OperationCanceledException)
        {
            return false;
        }
    }
}
