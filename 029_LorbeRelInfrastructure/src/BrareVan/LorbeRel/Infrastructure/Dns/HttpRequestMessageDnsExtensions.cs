using System;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces;

namespace BrareVan.LorbeRel.Infrastructure.Dns;

public static class HttpRequestMessageDnsExtensions
{
    public static Task<bool> TryResolveDns(this HttpRequestMessage request, IDnsResolver dnsResolver,
        bool parallelDnsQueriesEnabled, CancellationToken ct)
        => TryResolveDns(request, dnsResolver, parallelDnsQueriesEnabled, null, ct);

    /// <summary>
    /// Resolves the request's host with the app's own resolver and, when an address comes back,
    /// sends the request to that address while keeping the original host in the Host header (TLS
    /// still checks the certificate against that host). With parallel queries enabled the system
    /// resolver is asked as well when the app's resolver gives nothing. False, and the request
    /// unchanged, when the host is already an address or nothing resolves.
    /// </summary>
    public static async Task<bool> TryResolveDns(this HttpRequestMessage request, IDnsResolver dnsResolver,
        bool parallelDnsQueriesEnabled, ILogger? logger, CancellationToken ct)
    {
        var uri = request.RequestUri;
        if (uri == null || !uri.IsAbsoluteUri || uri.HostNameType != UriHostNameType.Dns)
        {
            return false;
        }

        try
        {
            var addresses = await dnsResolver.Resolve(uri.Host, token: ct).ConfigureAwait(false);
            if (parallelDnsQueriesEnabled && addresses.Count == 0)
            {
                addresses = await System.Net.Dns.GetHostAddressesAsync(uri.Host, ct).ConfigureAwait(false);
            }

            var address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)
                          ?? addresses.FirstOrDefault();
            if (address == null)
            {
                return false;
            }

            request.Headers.Host = uri.IsDefaultPort ? uri.Host : $"{uri.Host}:{uri.Port}";
            request.RequestUri = new UriBuilder(uri) { Host = address.ToString() }.Uri;
            return true;
        }
        catch (Exception e) when (e is not OperationCanceledException)
        {
            logger?.LogWarning(e, "Resolving {Host} failed, the system resolver is used", uri.Host);
            return false;
        }
    }
}
