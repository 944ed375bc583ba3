/*
 * Pushes split tunneling preferences into the analytics context. It always sends whether the
 * feature is on. When the feature is on and has at least one app, it also sends a meta string
 * pairing the mode with each app name. It runs before startup through IBeforeStartup, and both
 * settings view models call SetAnalyticsMetaContext after their changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.SplitTunneling;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SplitTunneling;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Application.ViewModels.Settings.SplitTunneling;

public class SplitTunnelingAnalyticsContextService : IBeforeStartup
{
    private const string ModeMappingExclude = "exclude";
    private const string ModeMappingInclude = "include";

    private readonly IBridaLiaContext _bridaLiaContext;
    private readonly ISplitTunnelingManager _splitTunnelingManager;
    private readonly ILogger _log;

    /// <summary>
    /// Maps each mode to its prefix in the meta string. It holds two entries.
    /// </summary>
    private readonly Dictionary<SplitTunnelingMode, string> _modeMap;

    public SplitTunnelingAnalyticsContextService(
        IBridaLiaContext bridaLiaContext,
        ISplitTunnelingManager splitTunnelingManager,
        ILogger<SplitTunnelingAnalyticsContextService> log)
    {
        _bridaLiaContext = bridaLiaContext;
        _splitTunnelingManager = splitTunnelingManager;
        _log = log;
        _modeMap = new Dictionary<SplitTunnelingMode, string>
        {
            { SplitTunnelingMode.excluded_apps_only, ModeMappingExclude },
            { SplitTunnelingMode.included_apps_only, ModeMappingInclude }
        };
    }

    public async Task OnBeforeStartup()
    {
        // Any exception is logged and caught here, so it does not propagate out of the startup
        // step.
        try
        {
            await SetAnalyticsMetaContext().ConfigureAwait(false);
        }
        catch (System.Exception e)
        {
            _log.LogError(
                e,
                "Failed to set the Split Tunneling analytics context on startup");
        }
    }

    public async Task SetAnalyticsMetaContext()
    {
        var isEnabled = await _splitTunnelingManager.IsSplitTunnelingEnabled().ConfigureAwait(false);
        var apps = await _splitTunnelingManager.GetApps().ConfigureAwait(false);

        // The enabled flag is always reported. The meta string is cleared when there are no apps
        // or when the feature is off, so stale app data is not kept.
        _bridaLiaContext.UserPreferencesSplitTunnelingEnabled(isEnabled);

        if (apps.Length == 0 || !isEnabled)
        {
            _bridaLiaContext.UnsetUserPreferencesSplitTunnelingEnabledMeta();
        }
        else
        {
            // The mode is read only when the meta string will actually be set.
            var splitTunnelingMode = await _splitTunnelingManager.GetSplitTunnelingMode().ConfigureAwait(false);
            _bridaLiaContext.UserPreferencesSplitTunnelingEnabledMeta(GetAppsData(splitTunnelingMode, apps));
        }
    }

    private string GetAppsData(SplitTunnelingMode splitTunnelingMode, IEnumerable<AppInfo> splitTunnelingApps)
    {
        // A mode missing from the map leaves modeValue null, which interpolation writes as empty
        // text. For example, excluded_apps_only with apps A and B gives "exclude:A, exclude:B".
        _ = _modeMap.TryGetValue(splitTunnelingMode, out var modeValue);

        return string.Join(
            ", ",
            splitTunnelingApps.Select(s => $"{modeValue}:{s.Name}"));
    }
}
