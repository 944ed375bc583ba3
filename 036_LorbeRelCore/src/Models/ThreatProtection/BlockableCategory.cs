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
        FilesDeepScan
    }
}
