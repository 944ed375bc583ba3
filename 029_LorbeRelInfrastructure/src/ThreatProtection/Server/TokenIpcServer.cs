/*
 * Serves the current access token over IPC by asking IValidAccessTokenProvider for a valid token
 * and returning only its AccessToken string. Failures do not reach the caller as exceptions; they
 * are logged and an empty string is returned instead.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Ipc.Annotations;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using ThreatProtection.Contracts.Ipc;

namespace LorbeRel.Infrastructure.ThreatProtection.Server
{
    public class TokenIpcServer : ITokenIpc
    {
        private readonly IValidAccessTokenProvider _validAccessTokenProvider;
        private readonly ILogger _logger;

        public TokenIpcServer(IValidAccessTokenProvider validAccessTokenProvider, ILogger<TokenIpcServer> logger)
        {
            _validAccessTokenProvider = validAccessTokenProvider;
            _logger = logger;
        }

        public async Task<string> GetAccessToken(CancellationToken ct)
        {
            try
            {
                // The cancellation token from the IPC call is passed on, so a cancelled request
                // ends up in the catch below like any other failure.
                var token = await _validAccessTokenProvider.GetValidToken(ct);
                return token.AccessToken;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to get token");
                // Callers get an empty result rather than an exception, so they must treat an
                // empty string as "no token available".
                return string.Empty;
            }
        }
    }
}
