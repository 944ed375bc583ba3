/*
 * Sends an HTTP request through a rotating list of alternative hosts until one gives an acceptable
 * response, rewriting the request host before each attempt and leaving the actual send to the
 * parent handler. UrlList puts every access to the shared URL source behind an async lock,
 * publishes bus notifications when it blacklists a host, and clears the blacklist once no host is
 * left. Each attempt gets a timeout linked to the caller's token, so a per-attempt timeout can be
 * told apart from caller cancellation. A host is blacklisted only when the parent's VPN-changing
 * flag was off both before and after the attempt.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Models.Notifications.Resiliency;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Infrastructure.Resiliency
{
    public class ResiliencyHandlerInner
    {
        private static readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IResiliencyHandler _parentHttpHandler;
        private readonly string _callerMessage;
        private readonly UrlList _urlList;

        public ResiliencyHandlerInner(IResiliencyHandler parentHttpHandler, IResiliencyUrls urls, IMessagingBus messagingBus, string callerMessage = default)
        {
            _parentHttpHandler = parentHttpHandler;
            _callerMessage = callerMessage;
            _urlList = new UrlList(urls, messagingBus);
        }

        public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Neither counter resets when the host changes. With the second counter, the second
            // blacklist-eligible exception blacklists a host, and every later one (3, 4, …)
            // blacklists its host on the first failure.
            int httpRequestRetriesWithoutBlacklist = 0;
            int httpRequestRetriesTryingBlacklistOnException = 0;

            while (await _urlList.HasNext())
            {
                // Snapshot taken before the send and compared with the live flag afterwards, so a
                // VPN switch that starts or ends during the attempt keeps the host off the
                // blacklist.
                var vpnChangingConnectionBeforeRequest = _parentHttpHandler.VpnChangingConnection;
                var resiliencyUrl = await _urlList.GetUrl();
                _log.InfoFormat("Domain {resiliencyUrl} will be used", resiliencyUrl);

                cancellationToken.ThrowIfCancellationRequested();

                // This token fires on caller cancellation or after the URL source's
                // RequestTimeout, whichever comes first.
                using (var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken,
                           new CancellationTokenSource(_urlList.GetUrls().RequestTimeout).Token))
                {
                    try
                    {
                        ChangeRequestUrl(request, resiliencyUrl);
                        var response = await _parentHttpHandler.SendRequest(request, cancellationSource.Token);

                        // Anything other than 2xx or a 4xx except 403 counts as a host failure, so
                        // 403, 5xx and 3xx all move on to the next host.
                        if (!IsResponseHttpStatusCodeValid(response))
                        {
                            if (!_parentHttpHandler.VpnChangingConnection && !vpnChangingConnectionBeforeRequest)
                            {
                                response.Dispose();

                                // False means the last host was just blacklisted and the blacklist
                                // was cleared, so the loop stops and the blocked-endpoint
                                // exception follows.
                                if (!await _urlList.BlacklistUrl(resiliencyUrl))
                                    break;
                            }

                            continue;
                        }

                        if (!IsContentValid(response))
                        {
                            response.Dispose();
                            if (!_parentHttpHandler.VpnChangingConnection && !vpnChangingConnectionBeforeRequest)
                            {
                                await _urlList.BlacklistUrl(resiliencyUrl);
                            }

                            continue;
                        }

                        return response;
                    }
                    catch (OperationCanceledException)
                    {
                        // Rethrows only if the caller cancelled; otherwise the cancellation came
                        // from the per-attempt timeout.
                        cancellationToken.ThrowIfCancellationRequested();
                        _log.InfoFormat("Domain {resiliencyUrl} timed out.", resiliencyUrl);
                        if (!_parentHttpHandler.VpnChangingConnection && !vpnChangingConnectionBeforeRequest)
                        {
                            _log.InfoFormat("Domain {resiliencyUrl} timed out. Blacklisting...", resiliencyUrl);
                            await _urlList.BlacklistUrl(resiliencyUrl);
                        }
                    }
                    catch (HttpRequestException e) when ((e.InnerException as WebException)?.Status == WebExceptionStatus.TrustFailure)
                    {
                        // A certificate trust failure ends the whole loop at once, with no
                        // blacklisting.
                        _log.InfoFormat("Domain {resiliencyUrl} cert validation error", resiliencyUrl);
                        break;
                    }
                    catch (HttpRequestException e)
                    {
                        _log.InfoFormat("Domain {resiliencyUrl} threw HttpRequestException.", resiliencyUrl);


                        // When the network is down, rotating hosts cannot help, so this throws
                        // NoInternetException instead.
                        if (!_parentHttpHandler.IsNetworkAvailable())
                        {
                            _log.InfoFormat("Domain {resiliencyUrl} threw HttpRequestException. Internet is not available.", resiliencyUrl);
                            throw new NoInternetException(Exceptions.NoInternetToProceed, e);
                        }

                        var webEx = e.InnerException as WebException;
                        // A request cancelled at the WebException level is handled like a VPN
                        // switch, so it is retried without counting against the host.
                        if (!_parentHttpHandler.VpnChangingConnection && !vpnChangingConnectionBeforeRequest &&
                            webEx?.Status != WebExceptionStatus.RequestCanceled)
                        {
                            httpRequestRetriesTryingBlacklistOnException++;
                            // Example: the first exception waits 1 s and retries the same host;
                            // the second blacklists it.
                            if (httpRequestRetriesTryingBlacklistOnException >= 2)
                            {
                                _log.InfoFormat("Domain {resiliencyUrl} threw HttpRequestException. Blacklisting...",
                                    resiliencyUrl);
                                if (!await _urlList.BlacklistUrl(resiliencyUrl))
                                    break;
                            }
                            else
                                await Task.Delay(TimeSpan.FromSeconds(1));
                        }
                        else
                        {
                            httpRequestRetriesWithoutBlacklist++;
                            // The third non-blacklisting exception gives up; the first two each
                            // wait 0.6 s.
                            if (httpRequestRetriesWithoutBlacklist >= 3)
                                break;

                            await Task.Delay(TimeSpan.FromSeconds(0.6));
                        }
                    }
                }
            }

            // A caller cancellation takes precedence over reporting the endpoint as blocked.
            cancellationToken.ThrowIfCancellationRequested();
            throw new BlockedEndpointException(_callerMessage + " " + Exceptions.FailedToProceedRequest);
        }

        private static bool IsContentValid(HttpResponseMessage response)
        {
            if (response.Content == null)
                return true;

            var contentType = response.Content.Headers.ContentType?.MediaType;
            if (contentType != "application/json")
                return true;

            return true;
        }

        /// <summary>
        /// Wraps the URL source so that HasNext, Url and the blacklist steps never interleave
        /// between concurrent senders.
        /// </summary>
        private class UrlList
        {
            private readonly AsyncLock _asyncLock = new AsyncLock();
            private readonly IMessagingBus _messagingBus;
            private IResiliencyUrls _urls { get; }

            public UrlList(IResiliencyUrls urls, IMessagingBus messagingBus)
            {
                _messagingBus = messagingBus;
                _urls = urls;
            }

            public async Task<bool> HasNext()
            {
                using (await _asyncLock.LockAsync())
                    return await _urls.HasNext();
            }

            public async Task<string> GetUrl()
            {
                using (await _asyncLock.LockAsync())
                    return await _urls.Url;
            }

            public IResiliencyUrls GetUrls()
            {
                return _urls;
            }

            /// <summary>
            /// Returns true while hosts remain after blacklisting. Otherwise it raises the limit
            /// notification, clears the blacklist and returns false, so the next HasNext can start
            /// over with the full list.
            /// </summary>
            public async Task<bool> BlacklistUrl(string url)
            {
                using (await _asyncLock.LockAsync())
                {
                    _log.InfoFormat("ResiliencyHandler: Blacklisting {url}", url);

                    // Measures only the Blacklist call; the milliseconds go into the notification.
                    var sw = new Stopwatch();
                    sw.Start();
                    await _urls.Blacklist(url);
                    sw.Stop();

                    // A null bus is allowed and simply skips notifications.
                    _messagingBus?.RaiseEvent(new ResiliencyUrlBlacklistedNotification(url, await _urls.BlacklistSize(), (int)sw.ElapsedMilliseconds));
                    if (await _urls.HasNext())
                        return true;

                    _log.Info("ResiliencyHandler: All url were blocked. Clearing blacklist");
                    _messagingBus?.RaiseEvent(new ResiliencyUrlBlacklistLimitReachedNotification(await _urls.BlacklistSize()));
                    await _urls.ClearBlacklist();
                    return false;
                }
            }
        }

        /// <summary>
        /// Example: 404 counts as a valid response and is returned to the caller, while 403 is
        /// excluded here and treated as a blocked host.
        /// </summary>
        private static bool IsClientFailureStatusCode(HttpStatusCode statusCode) =>
            statusCode >= (HttpStatusCode) 400 && statusCode <= (HttpStatusCode) 499 &&
            statusCode != HttpStatusCode.Forbidden;

        private static bool IsResponseHttpStatusCodeValid(HttpResponseMessage response) =>
            response.IsSuccessStatusCode || IsClientFailureStatusCode(response.StatusCode);

        /// <summary>
        /// Replaces only the host, keeping the scheme, port, path and query, and sets the Host
        /// header to match.
        /// </summary>
        private static void ChangeRequestUrl(HttpRequestMessage request, string authorityUrl)
        {
            var uriBuilder = new UriBuilder(request.RequestUri)
                {Host = authorityUrl};

            try
            {
                // If building the URI throws, the request keeps its previous URI and the send
                // still goes ahead.
                request.RequestUri = uriBuilder.Uri;
                request.Headers.Host = authorityUrl;
            }
            catch (UriFormatException)
            {
                _log.InfoFormat("ResiliencyHandler: failed to format {RequestUri} to use {authorityUrl} url", request.RequestUri, authorityUrl);
                return;
            }

            _log.InfoFormat("ResiliencyHandler: Using {authorityUrl} url", authorityUrl);
        }
    }
}
