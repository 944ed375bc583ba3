/*
 * Exposes the Wi-Fi security configuration through the options monitor, and keeps the introduced
 * flag in the prefixed settings under the name "IsWifiSecIntroduced".
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

internal class WifiSecConfigStore : IWifiSecConfigStore
{
    private readonly ISettings _settings;

    private readonly IOptionsMonitor<WifiSecConfig> _cached;

    public WifiSecConfigStore(ISettings settings, IOptionsMonitor<WifiSecConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    public WifiSecConfig Cached => _cached.CurrentValue;

    public Task<bool> GetIsWifiSecIntroduced() =>
        _settings.Get<bool>(nameof(Cached.IsWifiSecIntroduced));

    /// <summary>
    /// The written flag is separate from Cached, which still reports the configured value.
    /// </summary>
    public Task SetIsWifiSecIntroduced(bool value) =>
        _settings.Write(nameof(Cached.IsWifiSecIntroduced), value);
}
