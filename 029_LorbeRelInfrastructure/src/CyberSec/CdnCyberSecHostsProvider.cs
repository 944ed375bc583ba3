using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.CyberSec;
using LorbeRel.Resources.Properties;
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
    /// On the downloads address, the setting the service's downloads read too.
    /// </summary>
    public static string HostsUrl => ConstResources.DownloadsBaseUrl + "configs/cybersec/dns-hosts.json";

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
