/*
 * Keeps the kill switch values in the analytics context in step with the kill switch settings. At
 * startup, and whenever an InternetKillSwitchChanged or AppKillSwitchChanged event arrives, it
 * reads the internet kill switch flag and passes it to SetContext. SetContext then asks the app
 * kill switch config whether that switch is on and holds at least one app. It writes the internet
 * flag, and then either sets a combined meta value or clears it. The event payloads are ignored,
 * so each path rebuilds the context from current settings.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Application.UIServices.KillSwitch;

public sealed class KillSwitchAnalyticsContextService :
    IBeforeStartup,
    IEventHandler<InternetKillSwitchChanged>,
    IEventHandler<AppKillSwitchChanged>
{
    private readonly IBridaLiaContext _appContext;
    private readonly IAppKillSwitchConfigFacade _appKillSwitchConfig;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;

    public KillSwitchAnalyticsContextService(
        IBridaLiaContext appContext,
        IAppKillSwitchConfigFacade appKillSwitchConfig,
        IKillSwitchSettingsManager killSwitchSettingsManager)
    {
        _appContext = appContext;
        _appKillSwitchConfig = appKillSwitchConfig;
        _killSwitchSettingsManager = killSwitchSettingsManager;
    }

    public async Task OnBeforeStartup()
    {
        bool isInternetKillSwitchEnabled =
            await _killSwitchSettingsManager.GetInternetKillSwitchEnabled().ConfigureAwait(false);

        await SetContext(isInternetKillSwitchEnabled);
    }

    public async Task Handle(InternetKillSwitchChanged notification, CancellationToken cancellationToken)
    {
        // The notification is not read; reading the current flag again lets either event refresh
        // the whole context.
        bool isInternetKillSwitchEnabled = await _killSwitchSettingsManager.GetInternetKillSwitchEnabled();
        await SetContext(isInternetKillSwitchEnabled);
    }

    public async Task Handle(AppKillSwitchChanged notification, CancellationToken cancellationToken)
    {
        bool isInternetKillSwitchEnabled = await _killSwitchSettingsManager.GetInternetKillSwitchEnabled();
        await SetContext(isInternetKillSwitchEnabled);
    }

    private async Task SetContext(bool isInternetKillSwitchEnabled)
    {
        // check if any apps currently are added to kill switch whitelist
        bool isAppKillSwitchActive = await _appKillSwitchConfig.GetIsEnabled() &&
                                     (await _appKillSwitchConfig.GetApps()).Length > 0;

        // The internet flag is written on every call, whether or not the meta value below is set
        // or cleared.
        _appContext.UserPreferencesKillSwitchEnabled(isInternetKillSwitchEnabled);

        // The meta value exists only while at least one switch is active; when both are off it is
        // unset rather than set to an empty string.
        if (isInternetKillSwitchEnabled || isAppKillSwitchActive)
        {
            string analyticsValue = GetKillSwitchEnabledMetaMode(isInternetKillSwitchEnabled, isAppKillSwitchActive);
            _appContext.UserPreferencesKillSwitchEnabledMeta(analyticsValue);
        }
        else
        {
            _appContext.UnsetUserPreferencesKillSwitchEnabledMeta();
        }
    }

    /// <summary>
    /// Called only when at least one flag is true, so the result is never empty: both true gives
    /// "advanced,app", internet only gives "advanced", app only gives "app".
    /// </summary>
    private static string GetKillSwitchEnabledMetaMode(bool isInternetKillSwitchEnabled, bool isAppKillSwitchActive)
    {
        List<string> result = new();

        if (isInternetKillSwitchEnabled)
        {
            result.Add("advanced");
        }

        if (isAppKillSwitchActive)
        {
            result.Add("app");
        }

        return string.Join(',', result);
    }
}
