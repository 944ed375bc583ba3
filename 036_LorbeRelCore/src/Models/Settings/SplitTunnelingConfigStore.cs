/*
 * Saves split tunneling state, made up of an on/off flag, the ServiceSplitTunnelingMode and the
 * per-app SplitTunnelingAppConfig array. It also exposes the bound SplitTunnelingConfig snapshot
 * through the options monitor. The ISettings and the monitor arrive through the constructor, and
 * each Get/Set pair reads or writes one named entry.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.Core.Models.Settings;

internal class SplitTunnelingConfigStore : ISplitTunnelingConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<SplitTunnelingConfig> _cached;

    public SplitTunnelingConfigStore(ISettings settings, IOptionsMonitor<SplitTunnelingConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    public SplitTunnelingConfig Cached => _cached.CurrentValue;

    public Task<bool> GetIsEnabled() => _settings.Get<bool>("IsEnabled");

    public Task SetIsEnabled(bool value) => _settings.Write("IsEnabled", value);

    public Task<ServiceSplitTunnelingMode> GetMode() => _settings.Get<ServiceSplitTunnelingMode>("Mode");

    public Task SetMode(ServiceSplitTunnelingMode value) => _settings.Write("Mode", value);

    /// <summary>
    /// Apps is stored as one array, so editing a single app entry means writing the full array
    /// again through SetApps.
    /// </summary>
    public Task<SplitTunnelingAppConfig[]> GetApps() => _settings.Get<SplitTunnelingAppConfig[]>("Apps");

    public Task SetApps(SplitTunnelingAppConfig[] value) => _settings.Write("Apps", value);
}
