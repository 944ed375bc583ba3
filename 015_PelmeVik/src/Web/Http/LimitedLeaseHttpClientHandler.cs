using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Common.Interfaces;

namespace PelmeVik.Web.Http
{
    /// <summary>
    /// Puts a connection lease limit on each endpoint so DNS changes are picked up. It can also
    /// send requests to an IP from IDnsResolver while keeping the original Host header.
    /// </summary>
    public class LimitedLeaseHttpClientHandler : HttpClientHandler
    {
        /// <summary>
        /// Milliseconds; 600000 is ten minutes.
        /// </summary>
        private const int DefaultLeaseTimeout = 600000;

        private readonly int _leaseTimeout;
        private readonly IDnsResolver _dnsResolver;

        /// <summary>
        /// Accessed under a lock on itself, since a shared client can send requests in parallel.
        /// </summary>
        private readonly Dictionary<string, ServicePoint> _knownServicePoints
            = new Dictionary<string, ServicePoint>();

        public LimitedLeaseHttpClientHandler(IDnsResolver dnsResolver, int leaseTimeout)
        {
            _dnsResolver = dnsResolver;
            _leaseTimeout = leaseTimeout;
        }

        public LimitedLeaseHttpClientHandler(int leaseTimeout)
            : this(null, leaseTimeout)
        {
        }

        public LimitedLeaseHttpClientHandler(IDnsResolver dnsResolver)
            : this(dnsResolver, DefaultLeaseTimeout)
        {
        }

        public LimitedLeaseHttpClientHandler()
            : this(null, DefaultLeaseTimeout)
        {
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Scheme, host and port form the key, e.g. "https-example.com-443", matching the
            // granularity of a ServicePoint.
            var servicePointKey = $"{request.RequestUri.Scheme}-{request.RequestUri.Host}-{request.RequestUri.Port}";

            // If a request is to be made to an URI that we don't have a specific ServicePoint cached
            // for yet, we will want to cache it immediately and set the lease timeout to a configurable
            // value instead of relying on the system configuration.

            lock (_knownServicePoints)
            {
                if (!_knownServicePoints.ContainsKey(servicePointKey))
                {
                    var servicePoint = ServicePointManager.FindServicePoint(request.RequestUri);

                    servicePoint.ConnectionLeaseTimeout = _leaseTimeout;
                    _knownServicePoints.Add(servicePointKey, servicePoint);
                }
            }

            CustomResolveUri(request);

            return base.SendAsync(request, cancellationToken);
        }

        private void CustomResolveUri(HttpRequestMessage request)
        {
            var resolvedIp = _dnsResolver?.Resolve(request.RequestUri);

            if (string.IsNullOrEmpty(resolvedIp))
            {
                return;
            }

            #region Resolve host as IP

            // This method is not creating any connections by itself.
            // It just assures the Http client is using resolved IP instead
            // of hostname in Uri, while keeping the original host in the Host header.
            // Resolver can return null value and then we should just ignore the call.

            var builder = new UriBuilder(request.RequestUri)
            {
                Host = resolvedIp
            };

            // Set before the URI is rewritten, because after that RequestUri.Host holds the IP.
            if (string.IsNullOrEmpty(request.Headers.Host))
            {
                request.Headers.Host = request.RequestUri.Host;
            }

            #endregion

            request.RequestUri = builder.Uri;
        }
    }
}
