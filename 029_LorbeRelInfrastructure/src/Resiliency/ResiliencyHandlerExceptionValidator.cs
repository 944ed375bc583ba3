/*
 * Decides, per failed HTTP attempt, whether the caller should move to the next url, retry the same
 * one, or stop. Timeouts move on unless a VPN change is under way. Certificate failures stop. A
 * missing network throws. Other request errors retry the same url after a delay until a per-call
 * budget runs out. VPN state is held as the current flag plus a snapshot taken before each
 * attempt. Retry counters live in the instance and are reset only by InitializeNewCall, so one
 * instance tracks one request at a time. Response codes are judged separately by
 * IsResponseHttpStatusCodeValid.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Resources.Properties;
using IInternetOptionsWrapper = LorbeRel.Infrastructure.Windows.InternetOptions.IInternetOptionsWrapper;

namespace LorbeRel.Infrastructure.Resiliency
{
    public class ResiliencyHandlerExceptionValidator : IResiliencyHandlerExceptionValidator
    {
        /// <summary>
        /// Current flag plus a per-attempt copy; VpnConnectionChanging reads both, so a change that
        /// ends during an attempt still counts for it.
        /// </summary>
        private bool _vpnChangingConnection;
        private bool _lastVpnChangingConnection;

        private readonly int _httpRequestRetriesWithoutBlacklistTimes = 3;
        private readonly int _httpRequestRetriesTryingBlacklistOnExceptionTimes = 3;
        private int _httpRequestRetriesWithoutBlacklist;
        private readonly TimeSpan _httpRequestWithoutBlacklistRetryDelaySeconds = TimeSpan.FromSeconds(0.6);
        private int _httpRequestRetriesTryingBlacklistOnException;
        private readonly TimeSpan _httpRequestBlacklistRetryDelaySeconds = TimeSpan.FromSeconds(1);
        private readonly IInternetOptionsWrapper _internetOptionsWrapper;

        public ResiliencyHandlerExceptionValidator(IInternetOptionsWrapper internetOptionsWrapper)
        {
            _internetOptionsWrapper = internetOptionsWrapper;
        }

        public ResiliencyHandlerExceptionValidator(IInternetOptionsWrapper internetOptionsWrapper, 
            int httpRequestRetriesWithoutBlacklistTimes, int httpRequestRetriesTryingBlacklistOnExceptionTimes,
            int defaultDelayBetweenRetry)
        {
            _internetOptionsWrapper = internetOptionsWrapper;
            _httpRequestRetriesWithoutBlacklistTimes = httpRequestRetriesWithoutBlacklistTimes;
            _httpRequestRetriesTryingBlacklistOnExceptionTimes = httpRequestRetriesTryingBlacklistOnExceptionTimes;
            
            // Both delays take the same whole number of seconds, so this constructor can't
            // reproduce the 0.6 second default.
            _httpRequestWithoutBlacklistRetryDelaySeconds = TimeSpan.FromSeconds(defaultDelayBetweenRetry);
            _httpRequestBlacklistRetryDelaySeconds = TimeSpan.FromSeconds(defaultDelayBetweenRetry);
        }
        
        private static readonly ILog Log = LogProvider.GetCurrentClassLogger();

        public void UpdateVpnChangingConnection(bool vpnChangingConnection)
        {
            _vpnChangingConnection = vpnChangingConnection;
        }

        public void BackupLastVpnChangingConnection()
        {
            _lastVpnChangingConnection = _vpnChangingConnection;
        }

        public bool VpnConnectionChanging()
        {
            return _lastVpnChangingConnection || _vpnChangingConnection;
        }
        
        /// <summary>
        /// Must run once at the start of each request; the counters then span every url tried
        /// within that request.
        /// </summary>
        public void InitializeNewCall()
        {
            _httpRequestRetriesWithoutBlacklist = 0;
            _httpRequestRetriesTryingBlacklistOnException = 0;
        }

        private bool IsTrustFailureException(HttpRequestException httpRequestException, string requestUrl)
        {
            if ((httpRequestException.InnerException as WebException)?.Status == WebExceptionStatus.TrustFailure)
            {
                Log.Info("Domain {resiliencyUrl} cert validation error", requestUrl);
                return true;
            }

            return false;
        }

        public async Task<HttpRequestValidationResult> ValidateRequestResult(Exception exception, string requestUrl)
        {
            switch (exception)
            {
                // Covers cancellation from the linked token, including the per-attempt timeout.
                case OperationCanceledException _:
                    Log.Info("Domain {resiliencyUrl} timed out.", requestUrl);
                    if (!VpnConnectionChanging())
                    {
                        Log.Info("Domain {resiliencyUrl} timed out. Blacklisting...", requestUrl);
                        return HttpRequestValidationResult.MoveToNextUrl;
                    }

                    return HttpRequestValidationResult.SkipMoveToNextUrl;

                case HttpRequestException httpRequestException:
                    if (IsTrustFailureException(httpRequestException, requestUrl))
                    {
                        // A certificate failure ends the rotation at once instead of trying other
                        // urls.
                        return HttpRequestValidationResult.Break;
                    }

                    Log.Info("Domain {resiliencyUrl} threw HttpRequestException.", requestUrl);
                    
                    // With no network, trying other urls is pointless, so the failure surfaces as
                    // NoInternetException.
                    if (!_internetOptionsWrapper.IsNetworkAvailable())
                    {
                        Log.Info("Domain {resiliencyUrl} threw HttpRequestException. Internet is not available.",
                            requestUrl);
                        throw new NoInternetException(Exceptions.NoInternetToProceed, httpRequestException);
                    }

                    var webException = httpRequestException.InnerException as WebException;
                    if (VpnConnectionChanging() || webException?.Status == WebExceptionStatus.RequestCanceled)
                    {
                        // The post-increment compares the old value. With a limit of 3, counts 0,
                        // 1 and 2 wait and retry the same url, and the fourth such failure returns
                        // Break.
                        if (_httpRequestRetriesWithoutBlacklist++ < _httpRequestRetriesWithoutBlacklistTimes)
                        {
                            await Task.Delay(_httpRequestWithoutBlacklistRetryDelaySeconds);
                            return HttpRequestValidationResult.SkipMoveToNextUrl;
                        }

                        return HttpRequestValidationResult.Break;
                    }

                    // With a limit of 3, the first three failures fall through to the delay and a
                    // retry of the same url. Once the count reaches 3, every later failure in the
                    // same call moves to the next url, because the counter is not reset on a url
                    // change.
                    if (_httpRequestRetriesTryingBlacklistOnException++ >=
                        _httpRequestRetriesTryingBlacklistOnExceptionTimes)
                    {
                        Log.Info("Domain {resiliencyUrl} threw HttpRequestException. Blacklisting...", requestUrl);
                        return HttpRequestValidationResult.MoveToNextUrl;
                    }

                    await Task.Delay(_httpRequestBlacklistRetryDelaySeconds);
                    // Leaving the switch returns SkipMoveToNextUrl, so the caller tries the same
                    // url again.
                    break;

                default:
                    throw exception;
            }

            return HttpRequestValidationResult.SkipMoveToNextUrl;
        }

        /// <summary>
        /// Any 4xx except 403 counts as valid because the server answered. Such responses go back
        /// to the caller, while 403, 5xx and other non-success codes count as a failing url.
        /// </summary>
        public bool IsResponseHttpStatusCodeValid(HttpResponseMessage response)
        {
            return response.IsSuccessStatusCode || IsClientFailureStatusCode(response.StatusCode);
        }

        private static bool IsClientFailureStatusCode(HttpStatusCode statusCode)
        {
            var code = (int)statusCode;
            // Example: 404 gives true, while 403 and 500 give false.
            return code >= 400 && code <= 499 && statusCode != HttpStatusCode.Forbidden;
        }
    }
}
