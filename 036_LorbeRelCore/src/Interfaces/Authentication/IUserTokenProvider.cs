/*
 * Supplies the current access token as a string, with a force flag and cancellation. It can also
 * remove stored token info or override it with a given AccessToken, and TokenUpdated passes a
 * string to subscribers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication.Contracts;

namespace LorbeRel.Core.Interfaces.Authentication
{
    public interface IUserTokenProvider
    {
        event EventHandler<string> TokenUpdated;
        Task<string> GetCurrentTokenAsync(bool force = false, CancellationToken cancellationToken = default);
        Task RemoveTokenInfoAsync();
        Task OverrideTokenAsync(AccessToken token);
    }
}
