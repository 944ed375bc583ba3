/*
 * Shows a dark web monitor notification-center payload as a push toast. Process checks that the
 * feature is enabled and that the payload has the right type and is valid. It then rewrites the
 * payload: the event URL gets a TrustPass added, the icon points to a file under the entry
 * assembly directory, and the actions become a single action with that URL. The payload is then
 * passed to the presenter with fixed show and click analytics events. Rejected payloads are logged
 * as a warning and dropped.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using Microsoft.Extensions.Logging;
using InAppNotificationEventType = LorbeRel.Core.Models.NotificationCenter.Contracts.InAppNotificationEventType;
using Liberation.Configuration;
using LorbeRel.Core.Interfaces.TrustPass;

namespace LorbeRel.Application.Services.NotificationCenter.UcpDarkWebMonitor;

internal class DarkWebMonitorPushNotificationProcessor : INotificationProcessor
{
    private const string IconSource = @"Resources\dark_web-monitor_alert_toast.png";

    private readonly IPushNotificationPresenter _pushNotificationPresenter;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly ILogger<DarkWebMonitorPushNotificationProcessor> _logger;

    public DarkWebMonitorPushNotificationProcessor(
        IPushNotificationPresenter pushNotificationPresenter,
        ITrustPassUrlProvider trustPassUrlProvider,
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
        IDarkWebMonitorManager darkWebMonitorManager,
        ILogger<DarkWebMonitorPushNotificationProcessor> logger)
    {
        _pushNotificationPresenter = pushNotificationPresenter;
        _trustPassUrlProvider = trustPassUrlProvider;
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        _darkWebMonitorManager = darkWebMonitorManager;
        _logger = logger;
    }

    public bool CanProcess(NotificationCenterPayload payload) => 
        payload.IsOfType(InAppNotificationEventType.UCPDarkWebMonitor);

    public async Task Process(NotificationCenterPayload payload)
    {
        var isEnabled = await IsDarkWebMonitorEnabled();
        // The type check repeats CanProcess, so a payload of another type is still rejected when
        // Process is called without CanProcess first.
        if (!isEnabled || !payload.IsOfType(InAppNotificationEventType.UCPDarkWebMonitor) || payload.IsInvalidUcpDarkWebMonitorPayload())
        {
            _logger.LogWarning("Push notification ignored: Dark Web Monitor is disabled or payload is not valid.");
            return;
        }

        await _pushNotificationPresenter.ProcessNotification(
            await AdjustToastNotificationData(payload), 
            new NotificationAnalyticsEvent(ItemType.PushNotification, "DWM_alert_toast"),
            new NotificationAnalyticsEvent(ItemType.ClickTarget, "DWM_alert_toast"));
    }

    /// <summary>
    /// Mutates and returns the same payload object, so the caller's payload carries the new icon
    /// and actions afterwards.
    /// </summary>
    private async Task<NotificationCenterPayload> AdjustToastNotificationData(NotificationCenterPayload payload)
    {
        // Message.Data.Event.Attributes is read with no null checks, so every payload reaching
        // this point must have that whole path present.
        var urlWithTrustPass = await _trustPassUrlProvider.GetUrlWithTrustPass(payload.Message.Data.Event.Attributes.Url);
        payload.Message.Data.Event.Attributes.Icon = Path.Combine(_sandboxAssembliesCacheProvider.EntryAssemblyDirectory(), IconSource);
        // Any actions already on the payload are replaced. The single new action uses the absolute
        // form of the TrustPass URL.
        payload.Message.UserNotification.Actions = [ new LorbeRel.Core.Models.NotificationCenter.Contracts.Action{ Url = urlWithTrustPass.AbsoluteUri } ];
        return payload;
    }

    private async Task<bool> IsDarkWebMonitorEnabled()
    {
        // Same check as the in-app processor: the refresh is awaited before reading state, and a
        // null EffectiveIsEnabled counts as disabled.
        await _darkWebMonitorManager.TryRefreshState();
        return _darkWebMonitorManager.CurrentState.EffectiveIsEnabled.GetValueOrDefault();
    }
}
