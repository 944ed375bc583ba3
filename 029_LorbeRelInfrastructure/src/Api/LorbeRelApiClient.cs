/*
 * Wraps the service's REST API behind typed calls that return Result values or result objects, and
 * handles signing in. The main HttpClient sends each call through a TokenRenewalHandler. Signing
 * in with a password sets that handler's authentication and renewal tokens, and so does passing
 * stored tokens. Later calls on this client, and the ServersClient objects it hands out, then use
 * those tokens. Responses go through shared helpers: a 401 becomes a failed Result, and other
 * non-success statuses throw from EnsureSuccessStatusCode.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.Errors;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.IP.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Core.Models.UpSell;
using LorbeRel.Infrastructure.Authentication;
using LorbeRel.Infrastructure.Common;
using LorbeRel.Infrastructure.HttpHandlers;
using LorbeRel.Infrastructure.Servers.Api;
using LorbeRel.Shared;
using Error = LorbeRel.Core.Models.Errors.Error;
using HttpClientExtensions = LorbeRel.Core.Extensions.HttpClientExtensions;
using User = LorbeRel.Core.Models.Authentication.User;

namespace LorbeRel.Infrastructure.Api
{
    public class LorbeRelApiClient : ILorbeRelApiClient
    {
        private readonly IMapper _mapper;

        private readonly ICrashReporting _crashReporting;
        private readonly HttpClient _client;
        private readonly TokenClient _tokenClient;
        private readonly TokenRenewalHandler _tokenRenewalHandler;
        /// <summary>
        /// Base address and user agent are kept so Authenticate can build a separate one-off client
        /// with the same settings.
        /// </summary>
        private readonly string _baseUrl;
        private readonly string _userAgent;
        private readonly IMessagingBus _messagingBus;
        private readonly IAppSettingsManager _settings;
        /// <summary>
        /// Kept so Authenticate can create a fresh instance of the same handler type instead of
        /// sharing this one.
        /// </summary>
        private readonly HttpClientHandler _clientHandler;
        /// <summary>
        /// Stored as factories, not instances, so each handler chain built here gets its own new
        /// DelegatingHandler objects.
        /// </summary>
        private readonly Func<DelegatingHandler>[] _additionalHandlers;

        /// <summary>
        /// Forwards subscriptions straight to the renewal handler's event, so handlers attach to
        /// the object that actually renews tokens.
        /// </summary>
        public event EventHandler<AuthenticationTokenRenewedEventArgs> AuthenticationTokenRenewed
        {
            add { _tokenRenewalHandler.AuthenticationTokenRenewed += value; }
            remove { _tokenRenewalHandler.AuthenticationTokenRenewed -= value; }
        }

        public LorbeRelApiClient(string baseUrl,
                                string userAgent,
                                IMapper mapper,
                                ICrashReporting crashReporting,
                                IMessagingBus messagingBus,
                                IAppSettingsManager settings)
            : this(baseUrl,
                   userAgent,
                   new HttpClientHandler
                   {
                       AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip
                   },
                   mapper,
                   crashReporting,
                   messagingBus,
                   settings)
        {
        }

        public LorbeRelApiClient(string baseUrl,
                                string userAgent,
                                HttpClientHandler clientHandler,
                                IMapper mapper,
                                ICrashReporting crashReporting,
                                IMessagingBus messagingBus,
                                IAppSettingsManager settings,
                                params Func<DelegatingHandler>[] additionalHandlers)
        {
            _mapper = mapper;
            _crashReporting = crashReporting;
            _messagingBus = messagingBus;
            _settings = settings;
            // The token client's chain leaves out the renewal handler. The renewal handler is
            // given this token client, so its renewal calls go through a pipeline that does not
            // contain itself.
            _tokenClient = new TokenClient(HttpClientFactory.Create(
                                               baseUrl,
                                               clientHandler,
                                               new DelegatingHandler[] { new UserAgentHandler(userAgent) }
                                               .Concat(additionalHandlers.Select(h => h()))
                                               .Concat(new[] { new LoggingHandler() })
                                               .ToArray()));
            _tokenRenewalHandler = new TokenRenewalHandler(_tokenClient);
            _baseUrl = baseUrl;
            _userAgent = userAgent;
            _clientHandler = clientHandler;
            _additionalHandlers = additionalHandlers;
            // The main chain lists the renewal handler first, then the user agent, the supplied
            // extras and logging. The extras are invoked again here, so this chain does not share
            // handler instances with the token client's chain.
            _client = HttpClientFactory.Create(baseUrl, clientHandler,
                                               new DelegatingHandler[] { _tokenRenewalHandler, new UserAgentHandler(userAgent) }
                                               .Concat(additionalHandlers.Select(h => h()))
                                               .Concat(new[] { new LoggingHandler() })
                                               .ToArray());
            // Every request from the main client asks for JSON, which the ReadAsJsonAsync calls
            // below expect.
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public async Task<Result<AuthenticationTokenPair>> Authenticate(string username, SecureString password,
                                                                        CancellationToken cancellationToken)
        {
            // A handler type with a parameterless constructor gets a brand-new default instance.
            // Properties set on the stored handler, such as AutomaticDecompression from the first
            // constructor, are not copied to it. Otherwise the stored handler itself is used.
            HttpClientHandler handler = null;
            if (_clientHandler != null && _clientHandler.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                handler = Activator.CreateInstance(_clientHandler.GetType()) as HttpClientHandler;
            }
            else
            {
                handler = _clientHandler;
            }
            // The sign-in chain has no renewal handler and no LoggingHandler, only the user agent
            // and the supplied extra handlers.
            HttpClient httpClient = HttpClientFactory.Create(_baseUrl, handler,
                                               new DelegatingHandler[] { new UserAgentHandler(_userAgent) }
                                               .Concat(_additionalHandlers.Select(h => h()))
                                               .ToArray());
            TokenClient tokenClient = new TokenClient(httpClient);
            Result<AccessToken> tokenResult = await tokenClient.CreateToken(username, password, cancellationToken);
            // Disposal and the forced full, blocking collection with a finalizer wait run before
            // the result is checked, so they happen on both success and failure.
            httpClient.Dispose();
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            GC.WaitForPendingFinalizers();

            if (!tokenResult.Success)
            {
                // A failed sign-in leaves the renewal handler's existing tokens unchanged.
                return Result.Fail<AuthenticationTokenPair>(tokenResult.Error);
            }

            // From here on, requests through _client carry this token, and the renewal token is
            // what the handler uses to renew it.
            _tokenRenewalHandler.AuthenticationToken = tokenResult.Value.Token;
            _tokenRenewalHandler.RenewalToken = tokenResult.Value.RenewToken;

            return Result.Ok(new AuthenticationTokenPair(tokenResult.Value.Token, tokenResult.Value.RenewToken));
        }

        /// <summary>
        /// Sets the tokens without any network call, for example to resume a saved session. They
        /// are not checked until the next request.
        /// </summary>
        public void Authenticate(string authenticationToken, string renewalToken)
        {
            _tokenRenewalHandler.AuthenticationToken = authenticationToken;
            _tokenRenewalHandler.RenewalToken = renewalToken;
        }

        public async Task<Result<ServicesCredentials>> GetServicesCredentials(CancellationToken token = default(CancellationToken))
        {
            using (HttpResponseMessage response = await _client.GetAsync("v1/users/services/credentials", token))
            {
                // A 401 returns a failed Result here; other error statuses or an empty body throw
                // from inside the helper.
                Result<ServicesCredentials> result = await ValidateAndDeserializeResponse<ServicesCredentials>(response);

                // Do additional check for null creds
                if (result.Success && (String.IsNullOrEmpty(result.Value.Username) ||
                                       String.IsNullOrEmpty(result.Value.Password)))
                {
                    // Missing username or password is thrown as an exception rather than returned
                    // as a failed Result, so callers see it the same way as other HTTP failures.
                    throw new HttpRequestException("Service credentials does not exist");
                }

                // Runs only when the result succeeded (only Unauthorized gives a failed result here).
                // When the credentials are present but
                // the private key is blank, it is reported to crash reporting and the credentials
                // are still returned.
                if (result.Success && String.IsNullOrWhiteSpace(result.Value.ValsaLiaPrivateKey))
                {
                    // The exception is only built so it carries the response details for the
                    // report; it is never thrown.
                    LorbeRelApiException exception =
                        await HttpClientExtensions.WrapLorbeRelApiException(
                            new ArgumentException(Resources.Properties.Exceptions.ValsaLiaEmptyPrivateKey),
                            response);

                    await _crashReporting.ReportValsaLiaEmptyPrivateKey(exception, response, result.Value);
                }

                return result;
            }
        }

        public async Task<Result<User>> GetUser(CancellationToken token = default(CancellationToken))
        {
            using (HttpResponseMessage response = await _client.GetAsync("v1/users/current", token))
            {
                return await ValidateAndDeserializeResponse<User>(response);
            }
        }

        public virtual async Task<Result<OptIn>> GetOptInData(string appUserId, CancellationToken token = default(CancellationToken))
        {
            using (HttpResponseMessage response = await _client.PostAsJsonAsync("v1/notifications/tokens",
                                                                                new OptInRequest(appUserId), token))
            {
                return await ValidateAndDeserializeResponse<OptIn>(response);
            }
        }

        /// <summary>
        /// Unlike the other getters, this reads the body only after the status check, and it
        /// accepts an empty body.
        /// </summary>
        public async Task<Result<IList<UserService>>> GetUserServices(CancellationToken token = new CancellationToken())
        {
            using (HttpResponseMessage response = await _client.GetAsync("v1/users/services", token))
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return Result.Fail<IList<UserService>>("Unauthorized");
                }

                response.EnsureSuccessStatusCode();

                IList<UserService> services = await response.Content.ReadAsJsonAsync<IList<UserService>>();

                // A null body (for example a JSON null) becomes an empty list, so a successful
                // result never holds null.
                return Result.Ok(services ?? new List<UserService>());
            }
        }

        public async Task<IpInfo> GetIpInsight(string ip = null, CancellationToken token = default(CancellationToken))
        {
            // When ip is null, the query string is left off entirely.
            string url = ip != null ? $"v1/helpers/ips/insights?ip={ip}" : "v1/helpers/ips/insights";
            // Uses the typed GetAsync extension, which yields the deserialized body directly; a
            // 401 is not turned into a failed result on this path.
            IpInfo content = await _client.GetAsync<IpInfo>(url, token);
            content.EnsureContentReturned();
            return content;
        }

        public IApiServers Servers()
        {
            // Each call builds a new ServersClient over the shared _client, so all of them share
            // the tokens set on the renewal handler.
            return new ServersClient(_client, new ServersQueryBuilder(), _crashReporting, _messagingBus, _settings);
        }

        public async Task<PasswordChangeResult> SendPasswordChangeLink(CancellationToken token = default(CancellationToken))
        {
            // The POST has no body. Only 401 and 400 are mapped to results; any other error status
            // throws.
            using (HttpResponseMessage response = await _client.PostAsync("v1/users/passwords/change-request", null, token))
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return PasswordChangeResult.Unauthorized();
                }

                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return await ParsePasswordChangeResultError(response);
                }

                response.EnsureSuccessStatusCode();
            }

            // Reached only after a success status, once the response has been disposed.
            return PasswordChangeResult.Ok();
        }

        /// <summary>
        /// Maps an error body to a result. A missing body or message gives UnknownFail. Code 800144
        /// gives EmailLimitReached. Any other code is passed on with its message, for example code
        /// 5 with text "x" gives FailWithErrorCode("x", 5).
        /// </summary>
        private async Task<UpSellInviteEmailSendResult> ParseUpSellEmailResultError(HttpResponseMessage response)
        {
            Error error = await response.Content.ReadAsJsonAsync<Error>();
            if (error?.Message == null)
            {
                return UpSellInviteEmailSendResult.UnknownFail();
            }

            if (error.Message.Code == 800144)
            {
                return UpSellInviteEmailSendResult.EmailLimitReached();
            }

            return UpSellInviteEmailSendResult.FailWithErrorCode(error.Message.Message, error.Message.Code);
        }


        /// <summary>
        /// A 400 whose error code is 101301 is treated the same as a 401. A missing message gives
        /// UnknownFail with an empty string, and any other code keeps the server's message.
        /// </summary>
        private async Task<PasswordChangeResult> ParsePasswordChangeResultError(HttpResponseMessage response)
        {
            Error error = await response.Content.ReadAsJsonAsync<Error>();
            if (error?.Message == null)
            {
                return PasswordChangeResult.UnknownFail("");
            }
            if (error.Message.Code == 101301)
            {
                return PasswordChangeResult.Unauthorized();
            }
            return PasswordChangeResult.UnknownFail(error.Message.Message);
        }

        /// <summary>
        /// Shared by the typed getters: it checks for 401, then deserializes, checks the content,
        /// and finally checks the status.
        /// </summary>
        private async Task<Result<T>> ValidateAndDeserializeResponse<T>(HttpResponseMessage response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                return Result.Fail<T>("Unauthorized");
            }

            // The body is read and checked before the status check. For a non-401 error, an empty
            // or missing body therefore surfaces from EnsureContentReturned rather than from
            // EnsureSuccessStatusCode.
            T content = await response.Content.ReadAsJsonAsync<T>();
            content.EnsureContentReturned();

            response.EnsureSuccessStatusCode();

            return Result.Ok(content);
        }
    }
}
