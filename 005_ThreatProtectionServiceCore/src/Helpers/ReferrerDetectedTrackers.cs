/*
 * Turns per-category referrer data into a flat list of detected URLs for one referrer. Each URL of
 * each ReferrerInfo becomes a DetectedUrl carrying the referrer id, an allowlist flag and a
 * category mapped from the category name. After the list is built, entries made redundant by an
 * allowlisted entry with the same id are dropped.
 */
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Models.WebMonitor;

namespace ThreatProtectionService.Core.Helpers;

public static class ReferrerDetectedTrackers
{
    /// <summary>
    /// Keys are lowercase, and lookups lower the incoming name first, so "Malware" and "MALWARE"
    /// both match.
    /// </summary>
    private static readonly Dictionary<string, BlockableCategory> _categoryMap = new()
    {
        { "allowed", BlockableCategory.Allowed },
        { "scamdetection", BlockableCategory.ScamDetection },
        { "malware", BlockableCategory.Malware },
        { "tracking", BlockableCategory.Tracking },
        { "adblock", BlockableCategory.Adblock },
        { "cookies", BlockableCategory.Cookies },
        { "urlstripping", BlockableCategory.UrlStripping },
        { "tlsnotifications", BlockableCategory.TlsNotifications },
        { "preemptivescan", BlockableCategory.PreemptiveScan },
        { "files", BlockableCategory.Files },
        { "filesdeepscan", BlockableCategory.FilesDeepScan },
        { "cryptoaddress", BlockableCategory.CryptoAddress },
        { "cookieleakdetection", BlockableCategory.CookieLeakDetection },
        { "emailscanner", BlockableCategory.EmailScanner }
    };

    public static List<DetectedUrl> GetTrackersFromReferrerInfo(Referrer referrer, ReferrerInfo[] referrersInfo)
    {
        var trackers = new List<DetectedUrl>();
        foreach (var referrerInfo in referrersInfo)
        {
            trackers.AddRange(GetDetectedUrls(referrerInfo, referrer.ReferrerId));
        }

        // Runs only after every category has been added, because an allowlisted copy of an id may
        // come from a later ReferrerInfo.
        RemoveAlreadyAllowedDuplications(trackers);
        return trackers;
    }

    /// <summary>
    /// Only non-allowlisted entries are removed. For example, id 5 allowlisted under "tracking" and
    /// id 5 not allowlisted under "malware" leaves only the tracking entry. Two non-allowlisted
    /// entries with the same id are both kept, as are two allowlisted ones.
    /// </summary>
    private static void RemoveAlreadyAllowedDuplications(List<DetectedUrl> detectedUrls)
    {
        // Create a HashSet to store the Ids of all allowlisted DetectedUrl objects
        var allowedItems = detectedUrls.Where(x => x.IsAllowlisted).Select(x => x.Id).ToHashSet();

        // Remove non-allowlisted DetectedUrl objects whose Id exists in the HashSet
        detectedUrls.RemoveAll(x => !x.IsAllowlisted && allowedItems.Contains(x.Id));
    }

    private static List<DetectedUrl> GetDetectedUrls(ReferrerInfo referrerInfo, int referrerId)
    {
        var detectedUrls = new List<DetectedUrl>();
        foreach (var urlInfo in referrerInfo.Urls)
        {
            // Both whitelisted filter states, allowed and redirected, count as allowlisted. Every
            // other state does not.
            var isUrlAllowlisted = urlInfo.FilterState == Models.WebProtection.ReferrerFilterState.WhitelistedAllowed ||
                                      urlInfo.FilterState == Models.WebProtection.ReferrerFilterState.WhitelistedRedirected;
            var detectedUrl = new DetectedUrl
            {
                Id = urlInfo.UrlId,
                Url = urlInfo.Url,
                IsAllowlisted = isUrlAllowlisted,
                ThreatCategory = GetBlockableCategory(referrerInfo.Category),
                ReferrerId = referrerId,
                TimeStamp = urlInfo.Timestamp
            };
            detectedUrls.Add(detectedUrl);
        }

        return detectedUrls;
    }

    private static BlockableCategory GetBlockableCategory(string categoryName)
    {
        // A name not in the map falls back to the enum's zero value and does not throw.
        return _categoryMap.GetValueOrDefault(categoryName.ToLower(), default(BlockableCategory));
    }
}
