using System.Collections.Generic;
using BridaLia.Package.Interfaces;
using FendaTo.BridaLia.Interfaces;
using FendaTo.Core.Enums;
using FendaTo.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// Threat Protection analytics: screen, button and notification events go out as UI events; the
/// protection switches are kept in the user-preferences Threat Protection meta value (the enabled
/// features, comma separated, in a fixed order, as the kill switch meta is kept); errors are
/// developer events.
/// </summary>
public class ThreatProtectionAnalytics : IThreatProtectionAnalytics
{
    private const string ErrorEventName = "threat_protection_error";

    // The meta value lists the features in this order.
    private static readonly string[] MetaOrder =
        ["file_malware", "deep_scan", "web_malware", "ads", "trackers", "tracking_urls", "cookies_consent"];

    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly IBridaLiaContext _context;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly HashSet<string> _enabledFeatures = new();
    private readonly object _lock = new();

    public ThreatProtectionAnalytics(IBridaLiaUiEvents uiEvents, IBridaLiaContext context, IDeveloperAnalytics developerAnalytics)
    {
        _uiEvents = uiEvents;
        _context = context;
        _developerAnalytics = developerAnalytics;
    }

    public void ButtonClicked(string screen, string button, string value = null) =>
        _uiEvents.ItemClicked(screen, button, UIItemType.Button, value ?? string.Empty);

    public void TabOrScreenShowed(string tab, string screen) =>
        _uiEvents.ItemShown(tab, screen, UIItemType.TabOrScreen, string.Empty);

    public void TabOrScreenClicked(string tab, string screen) =>
        _uiEvents.ItemClicked(tab, screen, UIItemType.TabOrScreen, string.Empty);

    public void NotificationShowed(string notification) =>
        _uiEvents.NotificationShowed(PopupType.Push, notification, string.Empty);

    public void NotificationOpened(string notification) =>
        _uiEvents.NotificationOpened(PopupType.Push, notification, string.Empty);

    public void FileMalwareProtectionEnabled(bool enabled) => SetFeature("file_malware", enabled);

    public void DeepScanEnabled(bool enabled) => SetFeature("deep_scan", enabled);

    public void WebMalwareProtectionEnabled(bool enabled) => SetFeature("web_malware", enabled);

    public void AdProtectionEnabled(bool enabled) => SetFeature("ads", enabled);

    public void TrackersProtectionEnabled(bool enabled) => SetFeature("trackers", enabled);

    public void TrackingUrlsProtectionEnabled(bool enabled) => SetFeature("tracking_urls", enabled);

    public void CookiesConsentHiderEnabled(bool enabled) => SetFeature("cookies_consent", enabled);

    /// <summary>
    /// The consent hider leaves the context (its remote flag is off): it is no longer listed.
    /// </summary>
    public void CookiesConsentHiderUnsetContext() => SetFeature("cookies_consent", false);

    public void LogError(int code, string message) =>
        _developerAnalytics.SendDeveloperAnalyticsEvent(ErrorEventName, LogLevel.Error, code, message);

    private void SetFeature(string feature, bool enabled)
    {
        string meta;
        lock (_lock)
        {
            if (enabled)
            {
                _enabledFeatures.Add(feature);
            }
            else
            {
                _enabledFeatures.Remove(feature);
            }

            var ordered = new List<string>();
            foreach (var name in MetaOrder)
            {
                if (_enabledFeatures.Contains(name))
                {
                    ordered.Add(name);
                }
            }

            meta = string.Join(',', ordered);
        }

        _context.UserPreferencesThreatProtectionMeta(meta);
    }
}
