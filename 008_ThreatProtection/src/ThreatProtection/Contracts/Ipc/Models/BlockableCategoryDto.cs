namespace ThreatProtection.Contracts.Ipc.Models;

/// <summary>
/// The client's protection categories as the pipe carries them; values match the client's enum.
/// </summary>
public enum BlockableCategoryDto
{
    None,
    Invalid,
    Malware,
    WebMalware,
    Trackers,
    TrackingUrls,
    Ads,
    CookieConsentHider,
    CookiesConsentHider,
    UrlTrimmer,
    TlsWarning,
    PreemptiveScan,
    ScamDetection,
    FilesProtection,
    FilesDeepScan
}
