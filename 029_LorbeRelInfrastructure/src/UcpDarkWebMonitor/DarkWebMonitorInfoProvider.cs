/*
 * Supplies dark web monitor subscriptions with their breaches attached, on top of an API client.
 * GetSubscriptions lets one caller at a time through an async lock and returns a cached array if
 * one is present. Otherwise it fetches subscriptions and breaches in parallel, groups the breaches
 * by subscription id and then by acknowledged flag, and caches the merged result for one second.
 * If either fetch yields null, the error is logged and an empty array is returned without caching,
 * so the next call fetches again. Creating and enabling subscriptions pass straight through to the
 * client.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.UcpDarkWebMonitor;
using LorbeRel.Infrastructure.Api;
using IUcpDarkWebMonitorApiClient = LorbeRel.Infrastructure.Api.IUcpDarkWebMonitorApiClient;

namespace LorbeRel.Infrastructure.UcpDarkWebMonitor;

public class DarkWebMonitorInfoProvider : IDarkWebMonitorInfoProvider
{
    private const string SubscriptionsCacheKey = "DarkWebMonitorSubscriptions";

    /// <summary>
    /// Makes concurrent callers wait, so only one fetch runs on a cache miss and the callers queued
    /// behind it read the freshly cached array.
    /// </summary>
    private readonly AsyncLock _getSubscriptionsLock = new();
    private readonly MemoryCache _darkWebMonitorCache;
    private readonly ILogger<DarkWebMonitorInfoProvider> _logger;
    private readonly IUcpDarkWebMonitorApiClient _darkWebMonitorApiClient;
    /// <summary>
    /// Absolute expiry, added to DateTime.Now when stored, so a cached array is served for at most
    /// about one second.
    /// </summary>
    private static readonly TimeSpan _cacheDuration = TimeSpan.FromSeconds(1);

    public DarkWebMonitorInfoProvider(IUcpDarkWebMonitorApiClient darkWebMonitorApiClient, 
        ILogger<DarkWebMonitorInfoProvider> logger)
    {
        _darkWebMonitorCache = new MemoryCache(GetType().Name + "MemoryCache");
        _logger = logger;
        _darkWebMonitorApiClient = darkWebMonitorApiClient;
    }

    public async Task<bool> CreatePrimarySubscription(bool isEnabled)
    {
        // Success means only that the client returned a non-null result.
        var result = await _darkWebMonitorApiClient.CreatePrimarySubscription(isEnabled).ConfigureAwait(false) != null;

        return result;
    }

    public async Task<bool> EnableSubscriptions()
    {
        var result = await _darkWebMonitorApiClient.TryEnableSubscriptions().ConfigureAwait(false);

        return result;
    }

    public async Task<DarkWebMonitorSubscription[]> GetSubscriptions()
    {
        using var lockResult = await _getSubscriptionsLock.LockAsync().ConfigureAwait(false);

        // Both the cache lookup and any fetch happen while the lock is held. The as cast turns a
        // miss into null, which triggers the fetch.
        return _darkWebMonitorCache.Get(SubscriptionsCacheKey) as DarkWebMonitorSubscription[] ??
               await FetchAndCacheSubscriptions().ConfigureAwait(false);
    }

    private async Task<DarkWebMonitorSubscription[]> FetchAndCacheSubscriptions()
    {
        // Both requests are started before either is awaited, so they run concurrently. If either
        // task faults, the await rethrows its exception and nothing is cached.
        var subscriptionsTask = _darkWebMonitorApiClient.GetSubscriptions();
        var breachesTask = _darkWebMonitorApiClient.GetBreaches();

        await Task.WhenAll(subscriptionsTask, breachesTask).ConfigureAwait(false);

        // A null from either call counts as failure, so no subscription is returned with only
        // partial data.
        return subscriptionsTask.Result is null || breachesTask.Result is null 
            ? HandleErrorState()
            : StoreSubscriptionsInCache(
                ConvertToDarkWebMonitorSubscriptions(
                    subscriptionsTask.Result,
                    breachesTask.Result));
    }

    private DarkWebMonitorSubscription[] HandleErrorState()
    {
        _logger.LogError(
            "DarkWebMonitor failed to fetch breaches/subscriptions. Returning empty collections.");

        // The empty array is not cached, so every call keeps retrying the API until it succeeds.
        return Array.Empty<DarkWebMonitorSubscription>();
    }

    private DarkWebMonitorSubscription[] StoreSubscriptionsInCache(DarkWebMonitorSubscription[] subscriptions)
    {
        _darkWebMonitorCache.Add(SubscriptionsCacheKey, subscriptions, DateTime.Now.Add(_cacheDuration));

        return subscriptions;
    }

    private static DarkWebMonitorSubscription[] ConvertToDarkWebMonitorSubscriptions(
        DarkWebMonitorSubscriptionCoreModel[] subscriptionCoreModels,
        DarkWebMonitorBreachCoreModel[] breachCoreModels)
    {
        // Breaches whose SubscriptionID matches no subscription Id never get looked up and are
        // dropped.
        var groupedBreaches = GroupBreachesBySubscription(breachCoreModels);

        return subscriptionCoreModels
            .ToDarkWebMonitorSubscriptions()
            .Select(subscription =>
                AddBreachesToSubscription(subscription, groupedBreaches))
            .ToArray();
    }

    private static Dictionary<int, DarkWebMonitorBreachCoreModel[]> GroupBreachesBySubscription(
        DarkWebMonitorBreachCoreModel[] breachCoreModels)
    {
        return breachCoreModels
            .GroupBy(s => s.SubscriptionID)
            .ToDictionary(
                g => g.Key,
                g => g.ToArray()
            );
    }

    private static DarkWebMonitorSubscription AddBreachesToSubscription(
        DarkWebMonitorSubscription subscription,
        Dictionary<int, DarkWebMonitorBreachCoreModel[]> groupedBreaches)
    {
        // Subscriptions with no matching breaches are returned as produced by
        // ToDarkWebMonitorSubscriptions.
        if (groupedBreaches.TryGetValue(subscription.Id, out var matchingBreaches))
        {
            AddBreaches(subscription, matchingBreaches);
        }

        return subscription;
    }

    private static void AddBreaches(DarkWebMonitorSubscription subscription,
        DarkWebMonitorBreachCoreModel[] breachCoreModels)
    {
        // Keys are the Acknowledged flag, so there are at most two groups. For example, breaches
        // flagged true, false, false give one group of two and one of one. GetBreachesOrEmpty is
        // then asked for each flag to fill the active and archived lists.
        var groupedBreaches = breachCoreModels
            .GroupBy(b => b.Acknowledged)
            .ToDictionary(
                g => g.Key,
                g => g.Select(b => b.ToDarkWebMonitorBreach()).ToArray()
            );

        subscription.ActiveBreaches = groupedBreaches.GetBreachesOrEmpty(isArchived: false);
        subscription.ArchivedBreaches = groupedBreaches.GetBreachesOrEmpty(isArchived: true);
    }
}
