/*
 * Declares how Threat Protection screens report user actions and setting changes; every member
 * returns void, so reporting hands no result back to the caller.
 */
namespace LorbeRel.Core.Interfaces.Analytics;

/// <summary>
/// Analytics events of the Threat Protection screens and settings; every call only records an
/// event.
/// </summary>
public interface IThreatProtectionAnalytics
{
    /// <summary>
    /// Value defaults to null, so a click with nothing extra to report can leave it out.
    /// </summary>
    void ButtonClicked(string screen, string button, string value = null);

    void TabOrScreenShowed(string tab, string screen);

    void TabOrScreenClicked(string tab, string screen);

    void NotificationShowed(string notification);

    void NotificationOpened(string notification);

    void FileMalwareProtectionEnabled(bool enabled);

    void DeepScanEnabled(bool enabled);

    void WebMalwareProtectionEnabled(bool enabled);

    void AdProtectionEnabled(bool enabled);

    void TrackersProtectionEnabled(bool enabled);

    void TrackingUrlsProtectionEnabled(bool enabled);

    void CookiesConsentHiderEnabled(bool enabled);

    void CookiesConsentHiderUnsetContext();

    void LogError(int code, string message);
}
