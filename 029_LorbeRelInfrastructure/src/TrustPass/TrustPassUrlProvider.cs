/*
 * Returns the page URL with a TrustPass token and owner id added as query parameters, fetched from
 * the authenticated API. When the remote setting is off, the token request reports failure, or any
 * exception is thrown inside the try, it returns the page URL unchanged. The URL is parsed before
 * the try, so an initialPageUrl that is not a valid absolute URI throws to the caller.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.TrustPass;
using LorbeRel.Infrastructure.Authentication;

namespace LorbeRel.Infrastructure.TrustPass
{
    public class TrustPassUrlProvider : ITrustPassUrlProvider
    {
        private readonly IAuthenticatedLorbeRelApiClient _apiClient;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly ICrashReporting _crashReporting;
        private readonly IRemoteConfigSettingsManager _settings;

        public TrustPassUrlProvider(IAuthenticatedLorbeRelApiClient apiClient, ICrashReporting crashReporting, IRemoteConfigSettingsManager settings)
        {
            _apiClient = apiClient;
            _crashReporting = crashReporting;
            _settings = settings;
        }

        public async Task<Uri> GetUrlWithTrustPass(string initialPageUrl)
        {
            // Parsed outside the try so every fallback path below can return this same unmodified
            // URI.
            var pageUri = new Uri(initialPageUrl);
            try
            {
                // The remote config setting is awaited on each call, so a change in it takes
                // effect at the next URL build.
                if (!await _settings.TrustPassEnabled())
                {
                    _log.Info("TrustPass disabled");
                    return pageUri;
                }

                // Limits the token request to three seconds; the source is disposed when the
                // method leaves this scope.
                using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(3));
                var result = await _apiClient.GetTrustedPassToken(cts.Token);
                if (!result.Success)
                {
                    return pageUri;
                }

                // Token first, then owner id, each added to the URI that the previous step
                // returned.
                pageUri = pageUri.AddNonEmptyParameter("trusted_pass_token", result.Value.Token);
                pageUri = pageUri.AddNonEmptyParameter("owner_id", result.Value.OwnerId);

                return pageUri;
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported, then swallowed, so the caller always gets a
                // usable URL.
                _log.ErrorException("Failed to get TrustPass url", e);
                _crashReporting.SendException(e, true, true);
                return pageUri;
            }
        }
    }
}
