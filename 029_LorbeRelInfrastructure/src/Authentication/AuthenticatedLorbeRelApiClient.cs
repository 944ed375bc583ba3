/*
 * Wraps the bare account API so that callers never handle a token. WithToken fetches the current
 * token for every call, returns a fallback chosen per method when no token is set, and otherwise
 * forwards the call. Sign-in state lives only in the token provider: Authenticate fills it and
 * UnAuthenticate clears it. GetCurrentUser is the one call here that combines several requests
 * into a single model.
 */
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.IP.Contracts;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.UpSell;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Users.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Models = LorbeRel.Core.Models;
using User = LorbeRel.Core.Models.Authentication.User;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Infrastructure.Api;

namespace LorbeRel.Infrastructure.Authentication;

/// <summary>
/// The account API for the signed-in user: each call takes the current access token from the
/// token provider and passes it to the bare API client. With no session the call is not sent and
/// answers with the not-signed-in failure of its result type.
/// </summary>
public class AuthenticatedLorbeRelApiClient : IAuthenticatedLorbeRelApiClient
{
    /// <summary>
    /// Message of every Result fallback when no token is stored. ChangePassword and
    /// SendUpSellEmailInvite have their own result types and use other fallbacks.
    /// </summary>
    private const string NotSignedIn = "The user is not signed in";

    /// <summary>
    /// Each forwarded call receives the token as a parameter; this class holds no token itself.
    /// </summary>
    private readonly IBareLorbeRelApiClient _apiClient;
    private readonly IUserTokenProvider _userTokenProvider;
    /// <summary>
    /// Only LoginRequest uses it.
    /// </summary>
    private readonly IOAuthFlowHandler _oAuthFlowHandler;

    public AuthenticatedLorbeRelApiClient(
        IBareLorbeRelApiClient apiClient,
        IUserTokenProvider userTokenProvider,
        IOAuthFlowHandler oAuthFlowHandler)
    {
        _apiClient = apiClient;
        _userTokenProvider = userTokenProvider;
        _oAuthFlowHandler = oAuthFlowHandler;
    }

    /// <summary>
    /// Posts the credentials through CreateToken and stores the token only on success. A failed
    /// result returns false and leaves the token provider untouched.
    /// </summary>
    [Obsolete]
    public async Task<bool> Authenticate(string userName, SecureString password, CancellationToken token = default)
    {
        var result = await _apiClient.CreateToken(userName, password, token).ConfigureAwait(false);
        if (!result.Success)
        {
            return false;
        }

        await _userTokenProvider.OverrideTokenAsync(result.Value).ConfigureAwait(false);
        return true;
    }

    public async Task<LoginResult> LoginRequest(string preferredFlow, string redirectFlow, CancellationToken ct = default)
    {
        // The handler builds the OAuth request; only its URL and result type are copied out.
        var response = await _oAuthFlowHandler.CreateNewLoginRequest(preferredFlow, redirectFlow, ct).ConfigureAwait(false);
        return new LoginResult { Url = response.Url, ResultType = response.ResultType };
    }

    /// <summary>
    /// Ends the session on the server, then forgets the tokens whatever the server answered.
    /// Returns "true" when the server-side logout was done, otherwise "false".
    /// </summary>
    public async Task<string> UnAuthenticate(CancellationToken cancellationToken = default)
    {
        var serverLogoutDone = false;
        // The token is read once. With no token stored, no logout request is sent, and
        // serverLogoutDone stays false.
        var authenticationToken = await _userTokenProvider.GetCurrentTokenAsync(false, cancellationToken).ConfigureAwait(false);
        if (!string.IsNullOrEmpty(authenticationToken))
        {
            // Only a successful result counts. A failure status, 401 included, or a transport
            // error leaves serverLogoutDone false.
            var result = await _apiClient.Logout(authenticationToken, cancellationToken).ConfigureAwait(false);
            serverLogoutDone = result.Success;
        }

        await _userTokenProvider.RemoveTokenInfoAsync().ConfigureAwait(false);
        // The strings are lower-cased to "true" and "false", not the framework's "True" and
        // "False".
        return serverLogoutDone ? bool.TrueString.ToLowerInvariant() : bool.FalseString.ToLowerInvariant();
    }

    /// <summary>
    /// Adds only the token and the fallback. The credential checks happen in the bare client.
    /// </summary>
    public Task<Result<ServicesCredentials>> GetServicesCredentials(CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetServicesCredentials(authenticationToken, token), () => Result.Fail<ServicesCredentials>(NotSignedIn), token);

    /// <summary>
    /// The account, its service credentials and its subscriptions (one per user service, with the
    /// service's dates) read with the same token and joined into the app's user. The user fails to
    /// load when the account does; missing credentials or services leave those parts empty.
    /// </summary>
    public Task<Result<User>> GetCurrentUser(CancellationToken token = default) =>
        WithToken(async authenticationToken =>
        {
            // The account is fetched first. Its failure is returned with the original error, code
            // and URL, and the other two requests are never sent.
            var account = await _apiClient.GetCurrentUser(authenticationToken, token).ConfigureAwait(false);
            if (!account.Success)
            {
                return Result.Fail<User>(account.Error, account.ErrorCode, account.UsedUrl);
            }

            // Credentials and services are requested one after the other with the same token. A
            // failure of either only empties its own part of the user.
            var credentials = await _apiClient.GetServicesCredentials(authenticationToken, token).ConfigureAwait(false);
            var services = await _apiClient.GetUserServices(authenticationToken, token).ConfigureAwait(false);

            // With the bare client, Success already implies a non-empty username. Without
            // credentials the user gets null, passed with the null-forgiving operator.
            var vpnCredentials = credentials.Success && !string.IsNullOrEmpty(credentials.Value.Username)
                ? new Credentials(credentials.Value.Username, ToSecureString(credentials.Value.Password))
                : null;
            // One Subscription per service, keeping its CreatedAt and ExpiresAt, so two services
            // yield two subscriptions in the API's order. A service with no Service details gets
            // an empty name and the default type.
            var subscriptions = services.Success
                ? services.Value.Select(s => new Subscription(s.Service?.Name ?? string.Empty, s.CreatedAt, s.ExpiresAt, s.Service?.Type ?? default)).ToArray()
                : Array.Empty<Subscription>();

            // A missing email becomes an empty string, so Email is never null here.
            return Result.Ok(new User(account.Value.Id, vpnCredentials!, account.Value.Username, subscriptions)
            {
                Email = account.Value.Email ?? string.Empty,
                RegistrationDate = account.Value.CreatedAt,
            });
        }, () => Result.Fail<User>(NotSignedIn), token);

    public Task<Result<OptIn>> GetOptInData(string appUserId, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetOptInData(authenticationToken, appUserId, token), () => Result.Fail<OptIn>(NotSignedIn), token);

    public Task<Result<IList<UserService>>> GetUserServices(CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetUserServices(authenticationToken, token), () => Result.Fail<IList<UserService>>(NotSignedIn), token);

    /// <summary>
    /// The fallback is PasswordChangeResult.Unauthorized, the same value a 401 from the server
    /// produces.
    /// </summary>
    public Task<PasswordChangeResult> ChangePassword(CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.ChangePassword(authenticationToken, token), () => PasswordChangeResult.Unauthorized(), token);

    /// <summary>
    /// The fallback is UnknownFail, the same value an unreadable error body produces in the bare
    /// client.
    /// </summary>
    public Task<UpSellInviteEmailSendResult> SendUpSellEmailInvite(string email, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.SendUpSellEmailInvite(authenticationToken, email, token), () => UpSellInviteEmailSendResult.UnknownFail(), token);

    public Task<Result<IList<UserAlert>>> GetUserAlerts(CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetUserAlerts(authenticationToken, token), () => Result.Fail<IList<UserAlert>>(NotSignedIn), token);

    public Task<Result<TrustedPassToken>> GetTrustedPassToken(CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetTrustedPassToken(authenticationToken, token), () => Result.Fail<TrustedPassToken>(NotSignedIn), token);

    public Task<Result<MultifactorAuthenticationStatusResult>> GetMultifactorAuthenticationStatus(CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetMultifactorAuthenticationStatus(authenticationToken, token), () => Result.Fail<MultifactorAuthenticationStatusResult>(NotSignedIn), token);

    public Task<Result<ReferAFriendUrl>> GetReferAFriendLink(CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetReferAFriendLink(authenticationToken, token), () => Result.Fail<ReferAFriendUrl>(NotSignedIn), token);

    /// <summary>
    /// The Meshnet calls still require a token. With BareLorbeRelApiClient behind them, a signed-in
    /// call fails with the Meshnet message and a signed-out one with NotSignedIn.
    /// </summary>
    public Task<Result<MeshnetMachineInfo>> RegisterMachine(MeshnetDeviceInfo deviceInfo, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.RegisterMachine(authenticationToken, deviceInfo, token), () => Result.Fail<MeshnetMachineInfo>(NotSignedIn), token);

    public Task<Result<MeshnetDeviceInfo>> UpdateMachine(string userIdentifier, string[] endpoint, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.UpdateMachine(authenticationToken, userIdentifier, endpoint, token), () => Result.Fail<MeshnetDeviceInfo>(NotSignedIn), token);

    public Task<Result> DeleteMachine(string userIdentifier, string peerIdentifier, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.DeleteMachine(authenticationToken, userIdentifier, peerIdentifier, token), () => Result.Fail(NotSignedIn), token);

    public Task<Result> DeleteLocalMachine(string peerIdentifier, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.DeleteLocalMachine(authenticationToken, peerIdentifier, token), () => Result.Fail(NotSignedIn), token);

    public Task<Result> InviteDevice(string userIdentifier, MeshnetInviteDeviceInfo inviteDeviceInfo, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.InviteDevice(authenticationToken, userIdentifier, inviteDeviceInfo, token), () => Result.Fail(NotSignedIn), token);

    public Task<Result> AcceptInvite(string userIdentifier, string inviteToken, MeshnetAcceptInviteInfo acceptInviteInfo, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.AcceptInvite(authenticationToken, userIdentifier, inviteToken, acceptInviteInfo, token), () => Result.Fail(NotSignedIn), token);

    public Task<Result> CancelInvite(string userIdentifier, string inviteToken, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.CancelInvite(authenticationToken, userIdentifier, inviteToken, token), () => Result.Fail(NotSignedIn), token);

    public Task<Result> RejectInvite(string userIdentifier, string inviteToken, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.RejectInvite(authenticationToken, userIdentifier, inviteToken, token), () => Result.Fail(NotSignedIn), token);

    public Task<Result> AllowIncomingConnection(string userIdentifier, string peerIdentifier, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.AllowIncomingConnection(authenticationToken, userIdentifier, peerIdentifier, token), () => Result.Fail(NotSignedIn), token);

    public Task<Result> BlockIncomingConnection(string userIdentifier, string peerIdentifier, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.BlockIncomingConnection(authenticationToken, userIdentifier, peerIdentifier, token), () => Result.Fail(NotSignedIn), token);

    public Task<Result> AllowTrafficRouting(string userIdentifier, string peerIdentifier, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.AllowTrafficRouting(authenticationToken, userIdentifier, peerIdentifier, token), () => Result.Fail(NotSignedIn), token);

    public Task<Result> BlockTrafficRouting(string userIdentifier, string peerIdentifier, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.BlockTrafficRouting(authenticationToken, userIdentifier, peerIdentifier, token), () => Result.Fail(NotSignedIn), token);

    public Task<Result<MeshnetMap>> GetPeers(string userIdentifier, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetPeers(authenticationToken, userIdentifier, token), () => Result.Fail<MeshnetMap>(NotSignedIn), token);

    public Task<Result<MeshnetInvitationMap[]>> GetSentInvites(string userIdentifier, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetSentInvites(authenticationToken, userIdentifier, token), () => Result.Fail<MeshnetInvitationMap[]>(NotSignedIn), token);

    public Task<Result<MeshnetInvitationMap[]>> GetReceivedInvites(string userIdentifier, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetReceivedInvites(authenticationToken, userIdentifier, token), () => Result.Fail<MeshnetInvitationMap[]>(NotSignedIn), token);

    /// <summary>
    /// The breach scanner calls are forwarded unchanged; the bare client escapes id and sourceID
    /// when it builds the path.
    /// </summary>
    public Task<Result<BreachScannerSubscriptions[]>> GetBreachScannerSubscription(CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetBreachScannerSubscription(authenticationToken, token), () => Result.Fail<BreachScannerSubscriptions[]>(NotSignedIn), token);

    public Task<Result<BreachScannerSubscriptions>> CreateBreachScannerSubscription(bool isEnabled, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.CreateBreachScannerSubscription(authenticationToken, isEnabled, token), () => Result.Fail<BreachScannerSubscriptions>(NotSignedIn), token);

    public Task<Result<BreachScannerSubscriptions>> UpdateBreachScannerSubscription(string id, bool enabled, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.UpdateBreachScannerSubscription(authenticationToken, id, enabled, token), () => Result.Fail<BreachScannerSubscriptions>(NotSignedIn), token);

    public Task<Result<BreachScannerBreaches[]>> GetBreachScannerBreaches(CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.GetBreachScannerBreaches(authenticationToken, token), () => Result.Fail<BreachScannerBreaches[]>(NotSignedIn), token);

    public Task<Result> AcknowledgeBreach(string sourceID, CancellationToken token = default) =>
        WithToken(authenticationToken => _apiClient.AcknowledgeBreach(authenticationToken, sourceID, token), () => Result.Fail(NotSignedIn), token);

    /// <summary>
    /// A null value gives an empty read-only SecureString. MakeReadOnly blocks any later change to
    /// the stored password.
    /// </summary>
    private static SecureString ToSecureString(string value)
    {
        var secure = new SecureString();
        foreach (var c in value ?? string.Empty)
        {
            secure.AppendChar(c);
        }

        secure.MakeReadOnly();
        return secure;
    }

    /// <summary>
    /// The token is fetched again for every call, so a token the provider replaces between calls is
    /// picked up. A null or empty token means the call is not made and the fallback factory runs
    /// instead. Exceptions from the call reach the caller unchanged.
    /// </summary>
    private async Task<T> WithToken<T>(Func<string, Task<T>> call, Func<T> notSignedIn, CancellationToken token)
    {
        var authenticationToken = await _userTokenProvider.GetCurrentTokenAsync(false, token).ConfigureAwait(false);
        if (string.IsNullOrEmpty(authenticationToken))
        {
            return notSignedIn();
        }

        return await call(authenticationToken).ConfigureAwait(false);
    }
}
