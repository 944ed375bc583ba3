using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Dns;
using LorbeRel.Core.Interfaces;
using LorbeRel.Infrastructure.Windows.Dns;

namespace LorbeRel.Infrastructure.Windows.HttpHandlers;

/// <summary>
/// Resolves each request's host with the given resolver (the system's by default) and sends the
/// request to that address, keeping the host name in the Host header; when resolving fails the
/// request goes out unchanged.
/// </summary>
public class DnsResolvingHandler : DelegatingHandler
{
    private readonly IDnsResolver _dnsResolver;

    public DnsResolvingHandler() : this(new DnsResolver())
    {
    }

    public DnsResolvingHandler(IDnsResolver dnsResolver)
    {
        _dnsResolver = dnsResolver;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        await request.TryResolveDns(_dnsResolver, false, cancellationToken).ConfigureAwait(false);
        return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
    }
}
