namespace ThreatProtection.Contracts.WebProtection;

/// <summary>
/// Allowed is 0, so an unknown category name falls back to it.
/// </summary>
public enum BlockableCategory
{
    Allowed,
    ScamDetection,
    Malware,
    Tracking,
    Adblock,
    Cookies,
    UrlStripping,
    TlsNotifications,
    PreemptiveScan,
    Files,
    FilesDeepScan,
    CryptoAddress,
    CookieLeakDetection,
    EmailScanner
}
