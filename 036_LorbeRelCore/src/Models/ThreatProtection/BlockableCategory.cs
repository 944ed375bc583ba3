using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// ThreatProtectionCategory names the service's web filter category a member stands for (the
    /// names the service's ReferrerDetectedTrackers maps); a name no member carries reads as None.
    /// </summary>
    public enum BlockableCategory
    {
        None,
        Invalid,
        Malware,
        [ThreatProtectionCategory("malware")] WebMalware,
        [ThreatProtectionCategory("tracking")] Trackers,
        [ThreatProtectionCategory("urlstripping")] TrackingUrls,
        [ThreatProtectionCategory("adblock")] Ads,
        CookieConsentHider,
        [ThreatProtectionCategory("cookies")] CookiesConsentHider,
        UrlTrimmer,
        [ThreatProtectionCategory("tlsnotifications")] TlsWarning,
        [ThreatProtectionCategory("preemptivescan")] PreemptiveScan,
        [ThreatProtectionCategory("scamdetection")] ScamDetection,
        FilesProtection,
        FilesDeepScan,

        // Members the application's callers use
        Advertisements,
        FileDeepScanProtection,
        FileProtection,
        Test,
        Undefined,
        Uninitialized,
        Unknown
    }
}
