using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Infrastructure.Authentication;

/// <summary>
/// Sign-in, sign-up and sign-out through the account API: login and registration open the OAuth
/// flow on its login or registration page (default redirect), and the current user is read with the
/// session's token.
/// </summary>
public class LorbeRelApiAuthenticator : IAuthenticator
{
    private readonly IAuthenticatedLorbeRelApiClient _apiClient;

    public LorbeRelApiAuthenticator(IAuthenticatedLorbeRelApiClient apiClient)
    {
        _apiClient = apiClient;
    }

    public Task<LoginResult> LoginInitiated() =>
        _apiClient.LoginRequest(LoginPreferredFlow.Login.GetDescription(), LoginRedirectFlow.Default.GetDescription());

    public Task<LoginResult> RegistrationInitiated() =>
        _apiClient.LoginRequest(LoginPreferredFlow.Registration.GetDescription(), LoginRedirectFlow.Default.GetDescription());

    /// <summary>
    /// A failed read is reported as a token error: without a valid session there is no user.
    /// </summary>
    public async Task<CurrentUserResult> GetCurrentUser()
    {
        var result = await _apiClient.GetCurrentUser().ConfigureAwait(false);
        return result.Success
            ? new CurrentUserResult { User = result.Value, ResultType = ApiResultType.Success }
            : new CurrentUserResult { ResultType = ApiResultType.TokenError };
    }

    public Task<string> UnAuthenticate() => _apiClient.UnAuthenticate();
}
