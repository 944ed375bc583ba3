/*
 * Sends a request through rotated hosts until one answers acceptably. Each attempt rewrites the
 * request's host to the rotator's current url. It then sends the request with a token that fires
 * on caller cancellation or after the per-attempt timeout. Bad status codes and exceptions go to
 * the validator, whose answer decides whether to advance the rotator, retry the same url, or stop.
 * When the rotator is exhausted or the validator says Break, the rotator is reset and
 * BlockedEndpointException is thrown, unless the caller had cancelled. The VpnChangingConnection
 * setter feeds the validator, which holds urls steady during a VPN change.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Parallel;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Models.Parallel;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Infrastructure.Resiliency
{
    public class ResiliencyHandlerWithRotator : DelegatingHandler, IResiliencyHandler
    {
        private static readonly ILog _log = LogProvider.GetCurrentClassLogger();
        
        private readonly IResiliencyUrlRotator _urls;
        private readonly ITaskFactory _taskFactory;
        private readonly string _callerMessage;
        private readonly TimeSpan _requestTimeout;
        private readonly IResiliencyHandlerExceptionValidator _resiliencyHandlerExceptionValidator;

        public ResiliencyHandlerWithRotator(IResiliencyUrlRotator urls, ITaskFactory taskFactory, TimeSpan requestTimeout, 
            IResiliencyHandlerExceptionValidator resiliencyHandlerExceptionValidator, string callerMessage = null)
        {
            _urls = urls;
            _taskFactory = taskFactory;
            _callerMessage = callerMessage;
            _requestTimeout = requestTimeout;
            _resiliencyHandlerExceptionValidator = resiliencyHandlerExceptionValidator;
        }

        public bool VpnChangingConnection
        {
            set => _resiliencyHandlerExceptionValidator.UpdateVpnChangingConnection(value);
        }

        public async Task<HttpResponseMessage> SendRequest(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Goes straight to the inner handler, skipping the retry loop.
            return await base.SendAsync(request, cancellationToken);
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return await _taskFactory.Run(() => SendAsyncInternal(request, cancellationToken));
        }
        
        public async Task<HttpResponseMessage> SendAsyncInternal(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Budgets reset once per request, not per url.
            _resiliencyHandlerExceptionValidator.InitializeNewCall();
            while (_urls.HasNext)
            {
                // The snapshot lets a VPN change that clears during this attempt still count when
                // its result is judged.
                _resiliencyHandlerExceptionValidator.BackupLastVpnChangingConnection();

                var resiliencyUrl = await _urls.Url;
                _log.Info("Domain {resiliencyUrl} will be used", resiliencyUrl);
                cancellationToken.ThrowIfCancellationRequested();
                // A timeout surfaces as OperationCanceledException, which the validator treats as
                // a timed-out url.
                using (var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(
                    cancellationToken, new CancellationTokenSource(_requestTimeout).Token))
                {
                    try
                    {
                        // The same request object is rewritten and resent on every attempt.
                        ChangeRequestUrl(request, resiliencyUrl);
                        var response = await SendRequest(request, cancellationSource.Token);
                        if (!_resiliencyHandlerExceptionValidator.IsResponseHttpStatusCodeValid(response))
                        {
                            response.Dispose();
                            // During a VPN change the url is kept, and the loop retries it.
                            if (!_resiliencyHandlerExceptionValidator.VpnConnectionChanging())
                            {
                                _urls.MoveToNext();
                            }
                            continue;
                        }

                        return response;
                    }
                    catch (Exception exception)
                    {
                        var validationResult = await _resiliencyHandlerExceptionValidator.ValidateRequestResult(exception, resiliencyUrl);
                        if (validationResult == HttpRequestValidationResult.MoveToNextUrl)
                        {
                            _urls.MoveToNext();
                            continue;
                        }

                        // SkipMoveToNextUrl falls through, and the loop retries the current url.
                        if (validationResult == HttpRequestValidationResult.Break)
                        {
                            break;
                        }
                    }
                }
            }
            // Resetting here means the next request starts again from the recorded urls.
            _urls.ResetAvailableUrl();
            // Caller cancellation wins over the blocked-endpoint error.
            cancellationToken.ThrowIfCancellationRequested();
            throw new BlockedEndpointException(_callerMessage + " " + Exceptions.FailedToProceedRequest);
        }
        private static void ChangeRequestUrl(HttpRequestMessage request, string authorityUrl)
        {
            var uriBuilder = new UriBuilder(request.RequestUri)
            {
                Host = authorityUrl
            };
            try
            {
                request.RequestUri = uriBuilder.Uri;
                request.Headers.Host = authorityUrl; 
            }
            catch (UriFormatException)
            {
                _log.Info("ResiliencyHandler: failed to format {RequestUri} to use {authorityUrl} url", request.RequestUri, authorityUrl);
                return;
            }

            _log.Info("ResiliencyHandler: Using {authorityUrl} url", authorityUrl);
        }
    }
}
