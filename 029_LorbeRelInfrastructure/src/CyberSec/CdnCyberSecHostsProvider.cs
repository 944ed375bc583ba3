using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.CyberSec;
using IHttpClientFactory = System.Net.Http.IHttpClientFactory;

namespace LorbeRel.Infrastructure.CyberSec;

/// <summary>
/// Fetches the current Threat Protection (CyberSec) DNS hosts from the CDN: a JSON array of host
/// addresses. Blank entries are dropped; a failed request throws to the caller, which decides on
/// the fallback.
/// </summary>
public class CdnCyberSecHostsProvider : ICyberSecHostsProvider
{
    /// <summary>
    /// Placeholder address on the CDN the feature configs come from.
    /// </summary>
    public const string HostsUrl = "https://downloads.cdn.example/configs/cybersec/dns-hosts.json";

    private readonly IHttpClientFactory _httpClientFactory;

    public CdnCyberSecHostsProvider(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    public async Task<string[]> GetCyberSecHosts(CancellationToken token)
    {
        using var httpClient = _httpClientFactory.CreateClient();
        using var response = await httpClient.GetAsync(HostsUrl, token).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();

        var json = await response.Content.ReadAsStringAsync(token).ConfigureAwait(false);
        var hosts = JsonSerializer.Deserialize<string[]>(json) ?? Array.Empty<string>();

        return hosts.Where(host => !string.IsNullOrWhiteSpace(host)).Select(host => host.Trim()).ToArray();
    }
}
