using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Http.Resiliency;

/// <summary>
/// Holds a request back while the VPN connection is changing, for at most half a minute, then sends
/// it.
/// </summary>
internal sealed class ConnectionChangingHandler(IConnectionChangingCallbackHandler connectionChanging) : DelegatingHandler
{
    private static readonly TimeSpan MaxWait = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(500);

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var waited = Stopwatch.StartNew();
        while (connectionChanging.IsConnectionChanging && waited.Elapsed < MaxWait)
        {
            await Task.Delay(PollInterval, cancellationToken).ConfigureAwait(false);
        }

        return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
    }
}
