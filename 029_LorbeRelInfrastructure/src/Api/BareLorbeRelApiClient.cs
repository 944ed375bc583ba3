/*
 * Sends account requests to the API and turns the HTTP replies into Result values. Most calls go
 * through Send or Send<T>, which build the message with CreateRequest and map the reply with
 * ToResult. A 401 is handled first, other failure statuses carry the server's error message, and a
 * success carries the deserialized body. Transport and JSON failures are caught there and become
 * failed results with code 0, while cancellation still throws. The few calls that return bare
 * values read the response themselves and let failures throw; CreateToken alone posts a form
 * instead of JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Http;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Servers.Api;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Core.Models.Errors;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.IP.Contracts;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.OAuth.Contracts;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Helpers;
using LorbeRel.Core.Models.UpSell;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Infrastructure.HttpHandlers;
using Newtonsoft.Json;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;
using User = LorbeRel.Core.Models.Users.Contracts.User;

namespace LorbeRel.Infrastructure.Api;

/// <summary>
/// The account API over one HttpClient on the API base address (Consts.DefaultBaseUrl), the
/// requests and result mapping of the older LorbeRelApiClient: the token each call is given goes
/// in its Authorization header (bearer), a 401 comes back as a failed "Unauthorized" result, other
/// failures as a failed result with the status code; the bare-valued calls (RenewToken,
/// GetIpInsight, ChangePassword, SendUpSellEmailInvite) keep the older client's behaviour. The
/// server list comes from the server provider (v2 list), as the file-backed servers read it; the
/// provider is resolved on the first server-list call only, so sign-in does not wait on it.
/// No part holds the Meshnet endpoints and its request contracts hold no fields, so the Meshnet
/// calls fail without a request (the app's Meshnet requests go through MeshnetApiClient).
/// </summary>
public class BareLorbeRelApiClient : IBareLorbeRelApiClient
{
    /// <summary>
    /// Fixed message for every 401, whatever its body holds, so callers can match on it.
    /// </summary>
    private const string Unauthorized = "Unauthorized";
    /// <summary>
    /// Message of the failed result that every Meshnet method returns.
    /// </summary>
    private const string MeshnetNotAvailable = "The Meshnet API is not available";

    /// <summary>
    /// Shared by every call. The relative paths below resolve against its base address, and its
    /// default headers are set once, in the constructor.
    /// </summary>
    private readonly HttpClient _client;
    /// <summary>
    /// Resolved only when Servers first reads Value; no other call touches it.
    /// </summary>
    private readonly Lazy<IServerProvider> _serverProvider;

    public BareLorbeRelApiClient(Lazy<IServerProvider> serverProvider)
        : this(serverProvider, ApiJson.CreateApiClient())
    {
    }

    /// <summary>
    /// Uses the given HttpClient as it is, so a supplied client must already carry the base address
    /// that the relative paths need.
    /// </summary>
    internal BareLorbeRelApiClient(Lazy<IServerProvider> serverProvider, HttpClient client)
    {
        _serverProvider = serverProvider;
        _client = client;
        // Added to the client's default headers, so every request, the form posts included, asks
        // for JSON.
        _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
    }

    /// <summary>
    /// The provider's v2 server list is converted to the Server array. Nothing here catches a
    /// failure inside GetServerList, so it reaches the caller.
    /// </summary>
    public async Task<Server[]> Servers(CancellationToken token) =>
        ConverterV2ToServersArray.Convert(await _serverProvider.Value.GetServerList(token, int.MaxValue).ConfigureAwait(false));

    /// <summary>
    /// No token is passed, so this request goes without an Authorization header. The anonymous
    /// object is serialized as the JSON body with these keys.
    /// </summary>
    public Task<Result<LoginContract>> StartAuthenticateOAuth(string preferredFlow, string redirectFlow, string challenge, CancellationToken cancellationToken) =>
        Send<LoginContract>(HttpMethod.Post, "v1/users/oauth/login", null,
            new { preferred_flow = preferredFlow, redirect_flow = redirectFlow, challenge }, cancellationToken);

    /// <summary>
    /// Each query value is escaped on its own, so an &amp; or = inside an id cannot split the
    /// query. The GET has no body.
    /// </summary>
    public Task<Result<AccessToken>> GetOAuthToken(string attemptId, string verifier, string exchangeToken, CancellationToken cancellationToken) =>
        Send<AccessToken>(HttpMethod.Get,
            $"v1/users/oauth/token?attempt={Uri.EscapeDataString(attemptId)}&exchange_token={Uri.EscapeDataString(exchangeToken)}&verifier={Uri.EscapeDataString(verifier)}",
            null, null, cancellationToken);

    /// <summary>
    /// Success carries no value here, so the non-generic Send is used, with only the bearer token
    /// and no body.
    /// </summary>
    public Task<Result> DeleteToken(string authenticationToken, CancellationToken cancellationToken = default) =>
        Send(HttpMethod.Delete, "v1/users/tokens", authenticationToken, null, cancellationToken);

    public Task<Result> Logout(string authenticationToken, CancellationToken cancellationToken = default) =>
        Send(HttpMethod.Post, "v1/users/logout", authenticationToken, null, cancellationToken);

    /// <summary>
    /// The password travels only as form bytes that are cleared once the request is sent.
    /// </summary>
    public async Task<Result<AccessToken>> CreateToken(string username, SecureString password, CancellationToken cancellationToken)
    {
        // The form is built before the try, so a failure while reading the SecureString throws
        // instead of becoming a failed result.
        byte[] form = BuildCredentialsForm(username, password);
        try
        {
            // The form bytes are sent as they are, because BuildCredentialsForm has already
            // escaped them.
            using var response = await _client.PostFormUrlEncodedContentAsync("v1/users/tokens", new ByteArrayContent(form), cancellationToken).ConfigureAwait(false);
            return await ToResult<AccessToken>(response).ConfigureAwait(false);
        }
        catch (Exception e) when (e is HttpRequestException or JsonException or System.Text.Json.JsonException)
        {
            return Result.Fail<AccessToken>(e.Message);
        }
        finally
        {
            // This runs only after the request has finished or failed, so the content no longer
            // needs the array when it is wiped.
            Array.Clear(form, 0, form.Length);
        }
    }

    /// <summary>
    /// Throws when the renewal fails, as the older token client did; the token provider catches it.
    /// </summary>
    public async Task<AccessToken> RenewToken(string renewToken, CancellationToken cancellationToken = default)
    {
        // Unlike the Result-returning calls, nothing is caught here: a failure status throws from
        // EnsureSuccessStatusCode, and a bad body throws from ReadJson.
        using var response = await _client.PostFormUrlEncodedContentAsync("v1/users/tokens/renew", "renewToken", renewToken, cancellationToken).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        AccessToken content = await ReadJson<AccessToken>(response.Content).ConfigureAwait(false);
        content.EnsureContentReturned();
        return content;
    }

    /// <summary>
    /// Credentials without a username or password are a failed result; a blank private key is
    /// still returned, as the older client did.
    /// </summary>
    public async Task<Result<ServicesCredentials>> GetServicesCredentials(string authenticationToken, CancellationToken token = default)
    {
        var result = await Send<ServicesCredentials>(HttpMethod.Get, "v1/users/services/credentials", authenticationToken, null, token).ConfigureAwait(false);
        // Send<T> rejects a null body, so Value is set whenever Success holds. This check then
        // catches an object whose Username or Password is empty.
        if (result.Success && (string.IsNullOrEmpty(result.Value.Username) || string.IsNullOrEmpty(result.Value.Password)))
        {
            return Result.Fail<ServicesCredentials>("Service credentials does not exist");
        }

        return result;
    }

    public Task<Result<User>> GetCurrentUser(string authenticationToken, CancellationToken token = default) =>
        Send<User>(HttpMethod.Get, "v1/users/current", authenticationToken, null, token);

    /// <summary>
    /// The app user id travels in the JSON body of a POST, together with the bearer token.
    /// </summary>
    public Task<Result<OptIn>> GetOptInData(string authenticationToken, string appUserId, CancellationToken token = default) =>
        Send<OptIn>(HttpMethod.Post, "v1/notifications/tokens", authenticationToken, new OptInRequest(appUserId), token);

    /// <summary>
    /// A missing body is an empty list.
    /// </summary>
    public async Task<Result<IList<UserService>>> GetUserServices(string authenticationToken, CancellationToken token = default)
    {
        // allowEmpty lets a body that deserializes to null pass as success, and it is replaced by
        // an empty list below. A failure is copied field by field into the list-typed result.
        var result = await Send<List<UserService>>(HttpMethod.Get, "v1/users/services", authenticationToken, null, token, allowEmpty: true).ConfigureAwait(false);
        return result.Success
            ? Result.Ok<IList<UserService>>(result.Value ?? new List<UserService>())
            : Result.Fail<IList<UserService>>(result.Error, result.ErrorCode, result.UsedUrl);
    }

    /// <summary>
    /// Throws when the request fails or returns no body, as the older client did.
    /// </summary>
    public async Task<IpInfo> GetIpInsight(string ip = null, CancellationToken token = default)
    {
        // A null ip sends the path with no query. A given ip is escaped, so the colons of an IPv6
        // address arrive as %3A. This call sends no token.
        string url = ip != null ? $"v1/helpers/ips/insights?ip={Uri.EscapeDataString(ip)}" : "v1/helpers/ips/insights";
        using var response = await _client.GetAsync(url, token).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        IpInfo content = await ReadJson<IpInfo>(response.Content).ConfigureAwait(false);
        content.EnsureContentReturned();
        return content;
    }

    /// <summary>
    /// Posts with no body; 401 and 400 become results (code 101301 on a 400 counts as a 401),
    /// other failures throw, as in the older client.
    /// </summary>
    public async Task<PasswordChangeResult> ChangePassword(string authenticationToken, CancellationToken token = default)
    {
        // CreateRequest with a null body sends the POST without any content.
        using var response = await _client.SendAsync(CreateRequest(HttpMethod.Post, "v1/users/passwords/change-request", authenticationToken, null), token).ConfigureAwait(false);
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            return PasswordChangeResult.Unauthorized();
        }

        // The 401 check comes first, so only a 400 reaches the error-body parse. Any other failure
        // status throws at EnsureSuccessStatusCode below.
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            Error error = await ReadError(response).ConfigureAwait(false);
            // ReadError yields null for a body that is not JSON, so an unreadable 400 becomes an
            // unknown failure with an empty message.
            if (error?.Message == null)
            {
                return PasswordChangeResult.UnknownFail("");
            }

            return error.Message.Code == 101301 ? PasswordChangeResult.Unauthorized() : PasswordChangeResult.UnknownFail(error.Message.Message);
        }

        response.EnsureSuccessStatusCode();
        return PasswordChangeResult.Ok();
    }

    /// <summary>
    /// Error code 800144 is the invite limit; other failures keep their message and code.
    /// </summary>
    public async Task<UpSellInviteEmailSendResult> SendUpSellEmailInvite(string authenticationToken, string email, CancellationToken token = default)
    {
        // Any 2xx status counts as sent, and the body of a success is never read.
        using var response = await _client.SendAsync(CreateRequest(HttpMethod.Post, "v1/notifications/emails", authenticationToken, new EmailSendRequest(email)), token).ConfigureAwait(false);
        if (response.IsSuccessStatusCode)
        {
            return UpSellInviteEmailSendResult.Ok();
        }

        // Every failure status, 401 included, goes through the same error-body check.
        Error error = await ReadError(response).ConfigureAwait(false);
        if (error?.Message == null)
        {
            return UpSellInviteEmailSendResult.UnknownFail();
        }

        return error.Message.Code == 800144
            ? UpSellInviteEmailSendResult.EmailLimitReached()
            : UpSellInviteEmailSendResult.FailWithErrorCode(error.Message.Message, error.Message.Code);
    }

    /// <summary>
    /// Same empty-body rule as GetUserServices: a null list becomes an empty one.
    /// </summary>
    public async Task<Result<IList<UserAlert>>> GetUserAlerts(string authenticationToken, CancellationToken token = default)
    {
        var result = await Send<List<UserAlert>>(HttpMethod.Get, "v1/users/alerts", authenticationToken, null, token, allowEmpty: true).ConfigureAwait(false);
        return result.Success
            ? Result.Ok<IList<UserAlert>>(result.Value ?? new List<UserAlert>())
            : Result.Fail<IList<UserAlert>>(result.Error, result.ErrorCode, result.UsedUrl);
    }

    public Task<Result<TrustedPassToken>> GetTrustedPassToken(string authenticationToken, CancellationToken token = default) =>
        Send<TrustedPassToken>(HttpMethod.Post, "v1/users/trusted-pass-token", authenticationToken, null, token);

    public Task<Result<MultifactorAuthenticationStatusResult>> GetMultifactorAuthenticationStatus(string authenticationToken, CancellationToken token = default) =>
        Send<MultifactorAuthenticationStatusResult>(HttpMethod.Get, "v1/users/mfa/status", authenticationToken, null, token);

    public Task<Result<ReferAFriendUrl>> GetReferAFriendLink(string authenticationToken, CancellationToken token = default) =>
        Send<ReferAFriendUrl>(HttpMethod.Get, "v1/users/referrals/link", authenticationToken, null, token);

    /// <summary>
    /// No Meshnet method builds a request or reads its arguments, and its cancellation token is
    /// never observed.
    /// </summary>
    public Task<Result<MeshnetMachineInfo>> RegisterMachine(string authenticationToken, MeshnetDeviceInfo deviceInfo, CancellationToken cancellationToken = default) =>
        MeshnetFail<MeshnetMachineInfo>();

    public Task<Result<MeshnetDeviceInfo>> UpdateMachine(string authenticationToken, string userIdentifier, string[] endpoint, CancellationToken cancellationToken = default) =>
        MeshnetFail<MeshnetDeviceInfo>();

    public Task<Result> DeleteMachine(string authenticationToken, string userIdentifier, string peerIdentifier, CancellationToken cancellationToken = default) => MeshnetFail();

    public Task<Result> DeleteLocalMachine(string authenticationToken, string peerIdentifier, CancellationToken cancellationToken = default) => MeshnetFail();

    public Task<Result> InviteDevice(string authenticationToken, string userIdentifier, MeshnetInviteDeviceInfo inviteDeviceInfo, CancellationToken cancellationToken = default) => MeshnetFail();

    public Task<Result> AcceptInvite(string authenticationToken, string userIdentifier, string inviteToken, MeshnetAcceptInviteInfo acceptInviteInfo, CancellationToken cancellationToken = default) => MeshnetFail();

    public Task<Result> CancelInvite(string authenticationToken, string userIdentifier, string inviteToken, CancellationToken cancellationToken = default) => MeshnetFail();

    public Task<Result> RejectInvite(string authenticationToken, string userIdentifier, string inviteToken, CancellationToken cancellationToken = default) => MeshnetFail();

    public Task<Result> AllowIncomingConnection(string authenticationToken, string userIdentifier, string peerIdentifier, CancellationToken cancellationToken = default) => MeshnetFail();

    public Task<Result> BlockIncomingConnection(string authenticationToken, string userIdentifier, string peerIdentifier, CancellationToken cancellationToken = default) => MeshnetFail();

    public Task<Result> AllowTrafficRouting(string authenticationToken, string userIdentifier, string peerIdentifier, CancellationToken cancellationToken = default) => MeshnetFail();

    public Task<Result> BlockTrafficRouting(string authenticationToken, string userIdentifier, string peerIdentifier, CancellationToken cancellationToken = default) => MeshnetFail();

    public Task<Result<MeshnetMap>> GetPeers(string authenticationToken, string userIdentifier, CancellationToken cancellationToken = default) => MeshnetFail<MeshnetMap>();

    public Task<Result<MeshnetInvitationMap[]>> GetReceivedInvites(string authenticationToken, string userIdentifier, CancellationToken cancellationToken = default) => MeshnetFail<MeshnetInvitationMap[]>();

    public Task<Result<MeshnetInvitationMap[]>> GetSentInvites(string authenticationToken, string userIdentifier, CancellationToken cancellationToken = default) => MeshnetFail<MeshnetInvitationMap[]>();

    public Task<Result<BreachScannerSubscriptions[]>> GetBreachScannerSubscription(string authenticationToken, CancellationToken token = default) =>
        Send<BreachScannerSubscriptions[]>(HttpMethod.Get, "v1/breach-scanner/subscriptions", authenticationToken, null, token);

    public Task<Result<BreachScannerSubscriptions>> CreateBreachScannerSubscription(string authenticationToken, bool isEnabled, CancellationToken token = default) =>
        Send<BreachScannerSubscriptions>(HttpMethod.Post, "v1/breach-scanner/subscriptions", authenticationToken, new { enabled = isEnabled }, token);

    /// <summary>
    /// The id is escaped as a single path segment, so a slash inside it becomes %2F and cannot add
    /// a segment.
    /// </summary>
    public Task<Result<BreachScannerSubscriptions>> UpdateBreachScannerSubscription(string authenticationToken, string iD, bool enabled, CancellationToken token = default) =>
        Send<BreachScannerSubscriptions>(HttpMethod.Patch, $"v1/breach-scanner/subscriptions/{Uri.EscapeDataString(iD)}", authenticationToken, new { enabled }, token);

    public Task<Result<BreachScannerBreaches[]>> GetBreachScannerBreaches(string authenticationToken, CancellationToken token = default) =>
        Send<BreachScannerBreaches[]>(HttpMethod.Get, "v1/breach-scanner/breaches", authenticationToken, null, token);

    public Task<Result> AcknowledgeBreach(string authenticationToken, string sourceID, CancellationToken token = default) =>
        Send(HttpMethod.Post, $"v1/breach-scanner/breaches/{Uri.EscapeDataString(sourceID)}/acknowledge", authenticationToken, null, token);

    /// <summary>
    /// Task.FromResult returns a task that has already completed, so these methods never wait on
    /// anything.
    /// </summary>
    private static Task<Result> MeshnetFail() => Task.FromResult(Result.Fail(MeshnetNotAvailable));

    private static Task<Result<T>> MeshnetFail<T>() => Task.FromResult(Result.Fail<T>(MeshnetNotAvailable));

    /// <summary>
    /// Non-generic twin of Send&lt;T&gt;. It reports the request path instead of the URI, and
    /// because no success body is read, only HttpRequestException is caught. A transport failure
    /// gets code 0.
    /// </summary>
    private async Task<Result> Send(HttpMethod method, string path, string authenticationToken, object body, CancellationToken token)
    {
        try
        {
            using var response = await _client.SendAsync(CreateRequest(method, path, authenticationToken, body), token).ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // The body of a 401 is never read.
                return Result.Fail(Unauthorized, (int)response.StatusCode, path);
            }

            // For other failures, ErrorMessage takes the server's message, or the status name,
            // such as NotFound, when the body has none.
            return response.IsSuccessStatusCode
                ? Result.Ok()
                : Result.Fail(await ErrorMessage(response).ConfigureAwait(false), (int)response.StatusCode, path);
        }
        catch (HttpRequestException e)
        {
            return Result.Fail(e.Message, 0, path);
        }
    }

    /// <summary>
    /// Wraps the whole exchange. A connection failure, or a body that either JSON library cannot
    /// parse, becomes a failed result with code 0 and the path. Cancellation is not caught.
    /// </summary>
    private async Task<Result<T>> Send<T>(HttpMethod method, string path, string authenticationToken, object body, CancellationToken token, bool allowEmpty = false)
    {
        try
        {
            using var response = await _client.SendAsync(CreateRequest(method, path, authenticationToken, body), token).ConfigureAwait(false);
            return await ToResult<T>(response, allowEmpty).ConfigureAwait(false);
        }
        catch (Exception e) when (e is HttpRequestException or JsonException or System.Text.Json.JsonException)
        {
            return Result.Fail<T>(e.Message, 0, path);
        }
    }

    /// <summary>
    /// 401 is checked before the body is read, as its body is not a T.
    /// </summary>
    private static async Task<Result<T>> ToResult<T>(HttpResponseMessage response, bool allowEmpty = false)
    {
        // Every result built here reports the request URI after Desensitize. A response without a
        // request message reports an empty string.
        string usedUrl = response.RequestMessage?.RequestUri?.Desensitize() ?? string.Empty;
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            return Result.Fail<T>(Unauthorized, (int)response.StatusCode, usedUrl);
        }

        if (!response.IsSuccessStatusCode)
        {
            return Result.Fail<T>(await ErrorMessage(response).ConfigureAwait(false), (int)response.StatusCode, usedUrl);
        }

        T content = await ReadJson<T>(response.Content).ConfigureAwait(false);
        // When T is a value type, content is never null, so allowEmpty only matters for reference
        // types. A 2xx whose body deserializes to null fails unless allowEmpty is set.
        if (content == null && !allowEmpty)
        {
            return Result.Fail<T>("Server did not send response body", (int)response.StatusCode, usedUrl);
        }

        return Result.Ok(content);
    }

    /// <summary>
    /// The path stays relative and is resolved against the client's base address. A null or empty
    /// token leaves out the Authorization header, and a null body leaves the request without
    /// content.
    /// </summary>
    internal static HttpRequestMessage CreateRequest(HttpMethod method, string path, string authenticationToken, object body)
    {
        var request = new HttpRequestMessage(method, path);
        if (!string.IsNullOrEmpty(authenticationToken))
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authenticationToken);
        }

        if (body != null)
        {
            request.Content = new StringContent(ApiJson.Serialize(body), Encoding.UTF8, "application/json");
        }

        return request;
    }

    private static async Task<T> ReadJson<T>(HttpContent content)
    {
        // The whole body is read into one string before ApiJson parses it.
        return ApiJson.Deserialize<T>(await content.ReadAsStringAsync().ConfigureAwait(false));
    }

    private static async Task<Error> ReadError(HttpResponseMessage response)
    {
        try
        {
            return await ReadJson<Error>(response.Content).ConfigureAwait(false);
        }
        catch (Exception e) when (e is JsonException or System.Text.Json.JsonException)
        {
            // An error body that cannot be parsed counts as no error object, so each caller falls
            // back to its own message.
            return null;
        }
    }

    private static async Task<string> ErrorMessage(HttpResponseMessage response)
    {
        Error error = await ReadError(response).ConfigureAwait(false);
        // Example: a 503 whose body has no message yields "ServiceUnavailable".
        return error?.Message?.Message ?? response.StatusCode.ToString();
    }

    private static byte[] BuildCredentialsForm(string username, SecureString password)
    {
        // Both the unmanaged copy and the char array are tracked, so the finally block can wipe
        // whichever one was created before a failure.
        IntPtr pointer = IntPtr.Zero;
        char[] chars = null;
        try
        {
            // The SecureString is copied into unmanaged memory that can be zeroed, then into a
            // char array, so no immutable string ever holds the whole password.
            pointer = Marshal.SecureStringToGlobalAllocUnicode(password);
            chars = new char[password.Length];
            Marshal.Copy(pointer, chars, 0, chars.Length);
            // The username is an ordinary string and is escaped as a whole.
            string prefix = "username=" + Uri.EscapeDataString(username ?? string.Empty) + "&password=";
            var bytes = new List<byte>(Encoding.UTF8.GetBytes(prefix));
            foreach (char c in chars)
            {
                // Each character is escaped on its own, so at any moment only a one-character
                // string exists. For example, a password a&b becomes a%26b, and the & cannot start
                // a new form field.
                bytes.AddRange(Encoding.UTF8.GetBytes(Uri.EscapeDataString(c.ToString())));
            }

            return bytes.ToArray();
        }
        finally
        {
            // Both copies are zeroed before release, on success and on failure alike.
            if (chars != null)
            {
                Array.Clear(chars, 0, chars.Length);
            }

            if (pointer != IntPtr.Zero)
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }
}
