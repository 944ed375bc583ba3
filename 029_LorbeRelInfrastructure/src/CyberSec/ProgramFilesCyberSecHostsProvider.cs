using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.CyberSec;

/// <summary>
/// The fallback Threat Protection (CyberSec) DNS hosts shipped with the app: a JSON array of host
/// addresses in the install folder. A missing or unreadable file gives an empty list.
/// </summary>
public class ProgramFilesCyberSecHostsProvider : IFallbackCyberSecHostsProvider
{
    public const string HostsFileName = "cybersec-dns-hosts.json";

    private readonly ILogger<ProgramFilesCyberSecHostsProvider> _logger;

    public ProgramFilesCyberSecHostsProvider(ILogger<ProgramFilesCyberSecHostsProvider> logger)
    {
        _logger = logger;
    }

    public async Task<string[]> GetCyberSecHosts(CancellationToken token)
    {
        var path = Path.Combine(AppContext.BaseDirectory, HostsFileName);
        if (!File.Exists(path))
        {
            return Array.Empty<string>();
        }

        try
        {
            var json = await File.ReadAllTextAsync(path, token).ConfigureAwait(false);
            var hosts = JsonSerializer.Deserialize<string[]>(json) ?? Array.Empty<string>();
            return hosts.Where(host => !string.IsNullOrWhiteSpace(host)).Select(host => host.Trim()).ToArray();
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException)
        {
            _logger.LogWarning(e, "Failed to read the fallback CyberSec hosts from {Path}", path);
            return Array.Empty<string>();
        }
    }
}
