/*
 * Runs one OAuth sign-in with a PKCE verifier in three calls: CreateNewLoginRequest makes the
 * verifier and challenge and stores the attempt, SetExchangeToken records what the callback
 * brings, and GetCurrentAttemptAccessToken takes all three values and asks the API for the token.
 * The three fields are shared state, read and written only under _lock, while the API calls run
 * outside it.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Infrastructure.Api;

namespace LorbeRel.Infrastructure.Authentication;

/// <summary>
/// One OAuth sign-in attempt at a time, with a PKCE verifier: CreateNewLoginRequest starts the
/// attempt and returns the sign-in page, the browser's callback hands the exchange token in through
/// SetExchangeToken, and GetCurrentAttemptAccessToken trades both for the access token. A new
/// request replaces the previous attempt; a token is fetched for an attempt at most once.
/// </summary>
public class OAuthFlowHandler : IOAuthFlowHandler
{
    private readonly IBareLorbeRelApiClient _apiClient;
    private readonly object _lock = new();
    /// <summary>
    /// Null until a login request succeeds, and null again once a token is fetched; all three
    /// fields must be non-empty before a token can be asked for.
    /// </summary>
    private string? _attemptId;
    private string? _verifier;
    private string? _exchangeToken;

    public OAuthFlowHandler(IBareLorbeRelApiClient apiClient)
    {
        _apiClient = apiClient;
    }

    public async Task<OAuthLoginResponse> CreateNewLoginRequest(string preferredFlow, string redirectFlow, CancellationToken ct)
    {
        // 32 random bytes encode to a 43-character base64url verifier once the single '=' of
        // padding is trimmed; the SHA-256 challenge is also 43 characters.
        var verifier = Base64Url(RandomNumberGenerator.GetBytes(32));
        var challenge = Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(verifier)));

        var result = await _apiClient.StartAuthenticateOAuth(preferredFlow, redirectFlow, challenge, ct).ConfigureAwait(false);
        // On failure nothing is stored, so the previous attempt stays as it was.
        if (!result.Success || string.IsNullOrEmpty(result.Value?.RedirectUri))
        {
            return new OAuthLoginResponse { ResultType = ApiResultType.Unknown };
        }

        lock (_lock)
        {
            _attemptId = result.Value.Attempt;
            _verifier = verifier;
            // Cleared so that an exchange token from an earlier attempt's callback is never paired
            // with this verifier.
            _exchangeToken = null;
        }

        return new OAuthLoginResponse { Url = result.Value.RedirectUri, ResultType = ApiResultType.Success };
    }

    public void SetExchangeToken(string token)
    {
        lock (_lock)
        {
            // Stored even when no attempt is waiting; the next successful login request discards
            // it.
            _exchangeToken = token;
        }
    }

    public bool CanGetAccessToken()
    {
        lock (_lock)
        {
            return !string.IsNullOrEmpty(_attemptId) && !string.IsNullOrEmpty(_verifier) && !string.IsNullOrEmpty(_exchangeToken);
        }
    }

    public async Task<Result<AccessToken>> GetCurrentAttemptAccessToken(CancellationToken ct)
    {
        string attemptId, verifier, exchangeToken;
        lock (_lock)
        {
            if (string.IsNullOrEmpty(_attemptId) || string.IsNullOrEmpty(_verifier) || string.IsNullOrEmpty(_exchangeToken))
            {
                return Result.Fail<AccessToken>("No sign-in attempt is waiting for its token");
            }

            attemptId = _attemptId;
            verifier = _verifier;
            exchangeToken = _exchangeToken;
            // Cleared inside the lock before the API call, so two concurrent callers can't spend
            // one attempt twice; a failed exchange still uses the attempt up.
            _attemptId = null;
            _verifier = null;
            _exchangeToken = null;
        }

        return await _apiClient.GetOAuthToken(attemptId, verifier, exchangeToken, ct).ConfigureAwait(false);
    }

    private static string Base64Url(byte[] bytes) =>
        Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}
