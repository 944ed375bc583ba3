using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Vpn;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;
using ServerGroup = LorbeRel.Core.Models.Servers.ServerGroup;

namespace LorbeRel.Infrastructure.Servers.Api
{
    /// <summary>
    /// API client for server lists, loads, counts, status and recommendations, reporting failures
    /// to logs, crash reporting and analytics.
    /// </summary>
    public class ServersClient : IApiServers
    {
        private readonly HttpClient _client;
        private readonly ServersQueryBuilder _serversQueryBuilder;
        private readonly ICrashReporting _crashReporting;
        private readonly IMessagingBus _messagingBus;
        private readonly IAppSettingsManager _settings;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public ServersClient(HttpClient client,
            ServersQueryBuilder serversQueryBuilder,
            ICrashReporting crashReporting,
            IMessagingBus messagingBus,
            IAppSettingsManager settings)
        {
            _client = client;
            _serversQueryBuilder = serversQueryBuilder;
            _crashReporting = crashReporting;
            _messagingBus = messagingBus;
            _settings = settings;
        }

        /// <summary>
        /// int.MaxValue asks the query builder for an effectively unlimited list.
        /// </summary>
        public async Task<Server[]> Servers(CancellationToken token) => (await GetServers(int.MaxValue, token)).ToArray();
        public Task<IEnumerable<ServerLoad>> Loads(CancellationToken token) => GetServersLoad(int.MaxValue, token);

        public async Task<IEnumerable<Server>> GetServers(int limit, CancellationToken token = default)
        {
            string url = "v1/servers" + _serversQueryBuilder.BuildServersQuery(limit);
            try
            {
                List<Server> servers = await _client.GetGzipAsync<List<Server>>(url, token);
                // A null or empty list is treated as a failed download, so callers never receive
                // an empty server list from here.
                if (servers == null || servers.Count == 0)
                {
                    throw new HttpRequestException(Exceptions.FailedToDownloadServers);
                }

                return servers;
            }
            catch (NoInternetException nie)
            {
                _log.ErrorException(string.Format(Exceptions.NoInternetExceptionText, "download servers"), nie);
                throw;
            }
            catch (LorbeRelApiException requestException)
            {
                _log.ErrorException(Exceptions.FailedToDownloadServers, requestException);
                // Only API errors go to crash reporting; missing internet is logged and rethrown
                // without a report.
                _crashReporting.SendException(new LorbeRelApiSpecifiedException("Failed to download servers.", requestException));
                throw;
            }
        }

        public async Task<IEnumerable<ServerLoad>> GetServersLoad(int limit, CancellationToken token = default)
        {
            string url = "v1/servers" + _serversQueryBuilder.BuildLoadsQuery(limit);
            try
            {
                List<ServerLoad> servers = await _client.GetGzipAsync<List<ServerLoad>>(url, token);

                // Same rule as for servers: an empty load list counts as a failure, and the
                // fallback wrapper then keeps cached loads.
                if (servers == null || servers.Count == 0)
                {
                    throw new HttpRequestException(Exceptions.FailedToDownloadServers);
                }

                return servers;
            }
            catch (NoInternetException nie)
            {
                _log.ErrorException(string.Format(Exceptions.NoInternetExceptionText, "download server loads"), nie);
                throw;
            }
            catch (LorbeRelApiException requestException)
            {
                _log.ErrorException(Exceptions.FailedToDownloadServers, requestException);
                _crashReporting.SendException(new LorbeRelApiSpecifiedException("Failed to download server loads.", requestException));
                throw;
            }
        }

        public async Task<int> GetServersCount(CancellationToken token = default)
        {
            try
            {
                var serversCount = await _client.GetAsync<ServersCount>("v1/servers/count", token);
                // Fails when the response carried no content, before Count is read.
                serversCount.EnsureContentReturned();
                return serversCount.Count;
            }
            catch (NoInternetException nie)
            {
                _log.ErrorException(string.Format(Exceptions.NoInternetExceptionText, "get servers count"), nie);
                throw;
            }
            catch (LorbeRelApiException requestException)
            {
                _crashReporting.SendException(requestException);
                throw;
            }
            catch (InvalidDataException e)
            {
                // A bad gzip stream is rethrown as HttpRequestException so callers handle it like
                // other HTTP failures.
                throw new HttpRequestException(Exceptions.FailedToGetGZipStream, e);
            }
        }

        public async Task<IEnumerable<Server>> Recommended(Coordinates coordinates, VpnTechnology technology, VpnProtocol protocol, ServerGroup serverGroup, int countryId, int cityId, int serverAmount, CancellationToken token)
        {
            string url = "v1/servers/recommendations" + _serversQueryBuilder.BuildRecommendationsQuery(serverAmount, coordinates, protocol, serverGroup, countryId, cityId);
            // These stay null until set so the finally block can report how far the request got.
            List<Server> servers = null;
            Stopwatch sw = null;
            HttpResponseMessage response = null;
            string[] domains = null;
            try
            {
                var timeout = await _settings.RecommendedServersTimeout();
                // The settings timeout applies in seconds and runs alongside the caller's token;
                // whichever fires first cancels the request.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout));
                sw = Stopwatch.StartNew();

                var linkedToken = CancellationTokenSource.CreateLinkedTokenSource(token, cts.Token);
                // The full response is kept so its status code and request host can go into
                // analytics.
                response = await _client.GetGzipAsyncFullResponse(url, linkedToken.Token);

                var dtos = await response.Content.ReadAsJsonAsync<List<Server>>();
                servers = dtos ?? new List<Server>();
                sw.Stop();
                domains = ParseDomains(response);

                // Only servers that support the requested protocol are kept; if none remain, the
                // empty result is reported but still returned.
                servers = servers.Where(x => x.Protocols().Contains(protocol)).ToList();
                if (!servers.Any())
                {
                    ReportBadResult(url);
                }
                return servers;
            }
            catch (NoInternetException nie)
            {
                _log.ErrorException(string.Format(Exceptions.NoInternetExceptionText, "get recommended server"), nie);
                throw;
            }
            catch (LorbeRelApiException requestException)
            {
                _crashReporting.SendException(new LorbeRelApiSpecifiedException("Failed to get recommended servers", requestException));
                throw;
            }
            catch (InvalidDataException e)
            {
                var exception = new HttpRequestException(Exceptions.FailedToGetGZipStream, e);
                ReportBadResult(url, new Exception(Exceptions.InvalidDataWhileRetrievingRecommendedServers, exception));
                throw exception;
            }
            catch (WebException e)
            {
                var exception = new HttpRequestException(Exceptions.ErrorWhileRetrievingRecommendedServers, e);
                ReportBadResult(url, exception);
                throw exception;
            }
            finally
            {
                // Analytics are sent on success and on every failure, with whatever data was
                // gathered before the exception.
                SendConnectingServerListAnalytics(servers, sw, response, domains);
            }
        }

        public async Task<ServerStatus> GetServerStatus(int serverId, CancellationToken token = default)
        {
            // Asks only for the status field of the one server with this id.
            string url = $"v1/servers?fields[servers.status]&limit=1&filters[servers.id]={serverId}";
            try
            {
                _log.Info("Checking server status...");
                // Returns null when the API sends an empty list.
                return (await _client.GetAsync<List<ServerStatus>>(url, token)).FirstOrDefault();
            }
            catch (InvalidDataException e)
            {
                _log.ErrorException("Failed to retrieve server status.", e);
                throw new HttpRequestException(Exceptions.FailedToGetGZipStream, e);
            }
        }

        private void ReportBadResult(string url, Exception ex = null)
        {
            _crashReporting.SendException(ex ?? new Exception(Exceptions.RecommendationsReturnedEmptyList));
        }

        private string[] ParseDomains(HttpResponseMessage response)
        {
            try
            {
                // Only a two-label host is kept; for example, "api.example" gives ["api",
                // "example"], while a three-label host gives null.
                var domains = response.RequestMessage.RequestUri.Host.Split('.');
                if (domains.Count() == 2)
                {
                    return domains;
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void SendConnectingServerListAnalytics(List<Server> servers, Stopwatch sw, HttpResponseMessage response, string[] domains)
        {
            try
            {
                // A missing response is reported as status code 0 and as "Response is null", and
                // an OK status is reported as "None".
                var statusCode = response == null ? 0 : (int)response.StatusCode;
                var isEmpty = servers == null || servers.Count == 0;
                var responseStatus = response == null ? "Response is null" : response.StatusCode == HttpStatusCode.OK ? "None" : response.StatusCode.ToString();
                // Missing values use sentinels: -1 for elapsed time and DNS time, 0 for count, and
                // empty strings for domains.
                var notification = new ConnectingServerListNotification(statusCode, isEmpty, responseStatus, domains?[0] ?? string.Empty, domains?[1] ?? string.Empty, sw?.ElapsedMilliseconds.SafeLongToInt() ?? -1, servers?.Count ?? 0, response == null ? -1 : ParseDnsResolveTime(response.RequestMessage.Properties));
                _messagingBus.RaiseEvent(notification);
            }
            catch
            {
            }
        }

        private int ParseDnsResolveTime(IDictionary<string, object> properties)
        {
            try
            {
                // If the key is absent, time stays null and Convert.ToInt32 returns 0, not -1.
                properties.TryGetValue("dnsResolveTime", out object time);
                return Convert.ToInt32(time);
            }
            catch
            {
                return -1;
            }
        }
    }
}
