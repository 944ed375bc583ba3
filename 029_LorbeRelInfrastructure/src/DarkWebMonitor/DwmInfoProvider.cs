/*
 * Caches dark web monitor subscription and breach lists briefly in front of an API client, and
 * passes every create, update, delete and acknowledge call straight through to that client. Each
 * of the two cached reads holds its own async lock across the cache check, the fetch and the cache
 * write. Concurrent callers therefore trigger at most one fetch per key, and later callers reuse
 * that result until it expires one second after it was stored.
 */
using System;
using System.Runtime.Caching;
using System.Threading.Tasks;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Infrastructure.Api;

namespace LorbeRel.Infrastructure.DarkWebMonitor;

public class DwmInfoProvider : IDwmInfoProvider
{
    private const string SubscriptionsCacheKey = "BreachScannerSubscriptions";
    private const string BreachesCacheKey = "BreachScannerBreaches";
    /// <summary>
    /// Absolute expiry: an entry added at 12:00:00.2 is gone from 12:00:01.2, so repeated reads
    /// within that window share one API call.
    /// </summary>
    private static readonly TimeSpan _cacheDuration = TimeSpan.FromSeconds(1);
    private readonly MemoryCache _dwmCache;
    private readonly AsyncLock _getSubscriptionsLock = new AsyncLock();
    private readonly AsyncLock _getBreachesLock = new AsyncLock();
    private readonly IDwmApiClient _dwmApiClient;

    public DwmInfoProvider(IDwmApiClient dwmApiClient)
    {
        // The cache is private to this instance and named after the runtime type, so separate
        // providers never share entries.
        _dwmCache = new MemoryCache(GetType().Name + "MemoryCache");
        _dwmApiClient = dwmApiClient;
    }

    public async Task<DwmSubscription[]> GetDwmSubscription()
    {
        using (var _ = await _getSubscriptionsLock.LockAsync().ConfigureAwait(false))
        {
            // A miss covers both an expired entry and any earlier fetch that returned null, since
            // null results are never stored.
            if (_dwmCache.Get(SubscriptionsCacheKey) is DwmSubscription[] dwmSubscriptions)
            {
                return dwmSubscriptions;
            }

            dwmSubscriptions = await _dwmApiClient.GetDwmSubscriptions().ConfigureAwait(false);

            // A null result is not cached, so the next caller asks the API again; this method
            // returns the null as is.
            if (dwmSubscriptions != null)
            {
                _dwmCache.Add(SubscriptionsCacheKey, dwmSubscriptions, DateTime.Now.Add(_cacheDuration));
            }

            return dwmSubscriptions;
        }
    }

    public async Task<DwmSubscription?> CreatePrimaryDwmSubscription(bool isEnabled)
    {
        return await _dwmApiClient.CreatePrimaryDwmSubscription(isEnabled).ConfigureAwait(false);
    }

    public async Task<DwmSubscriptionActionResult> CreateAdditionalDwmSubscription(bool isEnabled, string newEmail)
    {
        return await _dwmApiClient.CreateAdditionalDwmSubscription(isEnabled, newEmail).ConfigureAwait(false);
    }

    public async Task<DwmSubscription?> UpdatePrimaryDwmSubscription(string id, bool enabled)
    {
        return await _dwmApiClient.UpdatePrimaryDwmSubscription(id, enabled).ConfigureAwait(false);
    }

    public async Task<DwmSubscriptionActionResult> UpdateAdditionalDwmSubscription(string id, bool enabled, string newEmail, string verificationCode)
    {
        return await _dwmApiClient.UpdateAdditionalDwmSubscription(id, enabled, newEmail, verificationCode).ConfigureAwait(false);
    }

    public async Task DeleteAdditionalDwmSubscription(string id)
    {
        await _dwmApiClient.DeleteAdditionalDwmSubscription(id).ConfigureAwait(false);
    }

    public async Task<DarkWebMonitorBreach[]> GetBreaches()
    {
        // Uses a separate lock from subscriptions, so a slow breach fetch does not block
        // subscription reads.
        using (var _ = await _getBreachesLock.LockAsync().ConfigureAwait(false))
        {
            if (_dwmCache.Get(BreachesCacheKey) is DarkWebMonitorBreach[] dwmBreaches)
            {
                return dwmBreaches;
            }

            dwmBreaches = await _dwmApiClient.GetDwmBreaches().ConfigureAwait(false);

            if (dwmBreaches != null)
            {
                _dwmCache.Add(BreachesCacheKey, dwmBreaches, DateTime.Now.Add(_cacheDuration));
            }

            // Unlike subscriptions, a null from the API reaches the caller as an empty array while
            // still leaving the cache empty.
            return dwmBreaches ?? Array.Empty<DarkWebMonitorBreach>();
        }
    }

    public async Task<bool> TryAcknowledgeBreach(string sourceID)
    {
        return await _dwmApiClient.TryAcknowledgeBreach(sourceID).ConfigureAwait(false);
    }
}
