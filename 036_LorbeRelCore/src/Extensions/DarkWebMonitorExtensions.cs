/*
 * Extension helpers for dark web monitor subscriptions and breaches. They look up and count over
 * subscription arrays, interpret a subscription's nullable verification status, and convert core
 * models and contract values into the models used elsewhere. A null verification status marks a
 * primary account, and any non-null status other than Verified marks an unverified one.
 */
using LorbeRel.Core.Models.DarkWebMonitor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Core.Extensions;

public static class DarkWebMonitorExtensions
{
    public static DarkWebMonitorSubscription? GetSubscriptionByEmail(
        this DarkWebMonitorSubscription[] subscriptions,
        string email)
    {
        // Uses an exact, case-sensitive email match and returns the first match, or null when none
        // matches.
        return Array.Find(subscriptions, x => x.Email == email);
    }

    public static int GetActiveBreachesCount(this DarkWebMonitorSubscription[] subscriptions)
    {
        // Sums the per-subscription counts, so subscriptions with 2 and 3 active breaches give 5;
        // an empty array gives 0.
        return subscriptions.Sum(subscription => subscription.GetActiveBreachesCount());
    }

    public static int GetActiveBreachesCount(this DarkWebMonitorSubscription subscription)
    {
        return subscription.ActiveBreaches.Length;
    }

    public static bool AnyActiveBreaches(this DarkWebMonitorSubscription[] subscriptions)
    {
        return subscriptions.Any(subscription => subscription.ActiveBreaches.Length != 0);
    }

    public static int GetMonitoredSubscriptionsCount(this DarkWebMonitorSubscription[] subscriptions)
    {
        // Counts primary accounts (null status) and verified ones; Pending and NotAssigned are
        // left out.
        return subscriptions.Count(x => x.VerificationStatus is null
                                        or DarkWebMonitorSubscriptionVerificationStatus.Verified);
    }

    public static bool IsOfUnverifiedAccount(this DarkWebMonitorSubscriptionVerificationStatus? verificationStatus)
    {
        return verificationStatus is not null and not DarkWebMonitorSubscriptionVerificationStatus.Verified;
    }

    public static bool IsOfPrimaryAccount(this DarkWebMonitorSubscriptionVerificationStatus? verificationStatus)
    {
        return verificationStatus is null;
    }

    public static DarkWebMonitorSubscription ToDarkWebMonitorSubscription(
        this DarkWebMonitorSubscriptionCoreModel subscriptionCoreModel)
    {
        return new DarkWebMonitorSubscription(subscriptionCoreModel);
    }

    public static List<DarkWebMonitorSubscription> ToDarkWebMonitorSubscriptions(
        this DarkWebMonitorSubscriptionCoreModel[] subscriptionCoreModels)
    {
        return subscriptionCoreModels.Select(subscriptionCoreModel => subscriptionCoreModel.ToDarkWebMonitorSubscription())
            .ToList();
    }

    public static DarkWebMonitorBreach ToDarkWebMonitorBreach(this DarkWebMonitorBreachCoreModel breachCoreModel)
    {
        return new(breachCoreModel);
    }

    public static DarkWebMonitorBreach[] GetBreachesOrEmpty(
        this Dictionary<bool, DarkWebMonitorBreach[]> dictionary,
        bool key)
    {
        // A missing key yields an empty array rather than null, so callers can iterate without
        // checks.
        return dictionary.TryGetValue(key, out DarkWebMonitorBreach[]? breaches)
            ? breaches
            : Array.Empty<DarkWebMonitorBreach>();
    }

    public static DarkWebMonitorSubscriptionVerificationStatus? ToVerificationStatus(
        this DarkWebMonitorSubscriptionVerificationStatusContract? verificationStatusContract)
    {
        // Null stays null, meaning a primary account; any contract value besides Pending and
        // Verified maps to NotAssigned instead of failing.
        return verificationStatusContract switch
        {
            DarkWebMonitorSubscriptionVerificationStatusContract.Pending =>
                DarkWebMonitorSubscriptionVerificationStatus.Pending,
            DarkWebMonitorSubscriptionVerificationStatusContract.Verified =>
                DarkWebMonitorSubscriptionVerificationStatus.Verified,
            null => null,
            _ => DarkWebMonitorSubscriptionVerificationStatus.NotAssigned,
        };
    }
}
