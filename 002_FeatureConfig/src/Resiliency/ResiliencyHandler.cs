/*
 * Performs HTTP GETs with retries. Each attempt goes to an endpoint chosen by the URL provider,
 * while the rest of the requested URL is kept. A Polly policy retries transient HTTP failures
 * (5xx, 408, HttpRequestException), 404 responses, name-resolution WebExceptions and any
 * OperationCanceledException, with a fixed 500 ms pause between tries. Each attempt has its own
 * timeout, taken from the chosen endpoint and linked with the caller's token. A non-success status
 * on the final attempt becomes a FeatureConfigException.
 */
using FeatureConfig.Exceptions;
using FeatureConfig.Interfaces;
using NLog;
using Polly;
using Polly.Extensions.Http;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Resiliency
{
    public class ResiliencyHandler : IResiliencyHandler
    {
        private const int RetryCount = 4;

        /// <summary>
        /// One HttpClient per handler, created on the first request and reused for all later
        /// attempts and calls.
        /// </summary>
        private readonly Lazy<HttpClient> _client = new Lazy<HttpClient>(() =>
        {
            return new HttpClient();
        });

        private readonly IResiliencyUrlProvider _resiliencyUrlProvider;
        private readonly ILogger _logger;

        private readonly Polly.Retry.AsyncRetryPolicy<HttpResponseMessage> _retryPolicy;

        public ResiliencyHandler(IResiliencyUrlProvider urlProvider, ILogger logger)
        {
            _resiliencyUrlProvider = urlProvider;
            _logger = logger;
            // Four retries mean up to five attempts in total; with 3 s endpoint timeouts the worst
            // case is about 5 × 3 s + 4 × 0.5 s = 17 s.
            _retryPolicy = HttpPolicyExtensions
                .HandleTransientHttpError()
                .OrResult(response => response.StatusCode == HttpStatusCode.NotFound)
                .Or<WebException>(e => e.Status == WebExceptionStatus.NameResolutionFailure)
                .Or<OperationCanceledException>()
                .WaitAndRetryAsync(RetryCount, retryAttempt => TimeSpan.FromMilliseconds(500));
        }

        public async Task<string> GetAsync(string url, CancellationToken cancellationToken)
        {
            _logger?.Info("Getting config from CDN...");
            var response = await _retryPolicy.ExecuteAsync(async ct =>
            {
                // Avoids sending a request once the caller's token is cancelled.
                ct.ThrowIfCancellationRequested();

                return await CallEndpoint(url, ct);
            }, cancellationToken);

            // Reached with the last response once retries end, e.g. five 404s in a row give a
            // FeatureConfigException naming NotFound; if the last attempt threw, that exception
            // propagates instead.
            if (response.IsSuccessStatusCode)
            {
                _logger?.Info("Config retrieved");
                return await response.Content.ReadAsStringAsync();
            }

            throw new FeatureConfigException($"Bad response. Code: {response.StatusCode}");
        }

        private async Task<HttpResponseMessage> CallEndpoint(string url, CancellationToken ct)
        {
            // An endpoint is chosen per attempt, so a retry can go to a different host.
            var resiliencyUrl = _resiliencyUrlProvider.Get();

            //Combine external cancellation token with the one with timeout for this request
            using (var timeOutCancellationTokenSource = new CancellationTokenSource(resiliencyUrl.RequestTimeout))
            {
                using (var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(timeOutCancellationTokenSource.Token, ct))
                {
                    // Only host, port and scheme are replaced; the path and query of url are kept,
                    // so the host in url never receives the request.
                    var urlBuilder = new UriBuilder(url)
                    {
                        Host = resiliencyUrl.BaseUrl,
                        Port = resiliencyUrl.Port,
                        Scheme = resiliencyUrl.Scheme
                    };

                    return await _client.Value.GetAsync(urlBuilder.Uri, linkedCancellationTokenSource.Token);
                }
            }
        }
    }
}
