namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum BlockableCategory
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
