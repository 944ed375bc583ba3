/*
 * Immutable outcome of a subscription call that holds either a converted subscription or an error.
 * Success converts the core model with the ToDarkWebMonitorSubscription extension and leaves Error
 * null, while both Failure overloads leave Subscription null. IsSuccessful is true exactly when
 * Error is null, so a default instance of this struct also reports success with no subscription.
 */
using LorbeRel.Core.Extensions;
using System.Net;

namespace LorbeRel.Core.Models.DarkWebMonitor;

public readonly struct DarkWebMonitorSubscriptionActionResult
{
    public DarkWebMonitorSubscriptionActionResult(
        DarkWebMonitorSubscription subscription,
        DarkWebMonitorSubscriptionCallError error)
    {
        Subscription = subscription;
        Error = error;
    }

    public DarkWebMonitorSubscription Subscription { get; }

    public DarkWebMonitorSubscriptionCallError Error { get; }

    public bool IsSuccessful => Error == default;

    public static DarkWebMonitorSubscriptionActionResult Success(DarkWebMonitorSubscriptionCoreModel subscription)
    {
        // The ! operator only silences nullable warnings; it adds no runtime check.
        return new DarkWebMonitorSubscriptionActionResult(subscription!.ToDarkWebMonitorSubscription(), default);
    }

    public static DarkWebMonitorSubscriptionActionResult Failure(DarkWebMonitorSubscriptionCallError error)
    {
        return new DarkWebMonitorSubscriptionActionResult(default, error);
    }

    /// <summary>
    /// Wraps the raw parts in a DarkWebMonitorSubscriptionCallError, which resolves
    /// internalErrorCode to a reason.
    /// </summary>
    public static DarkWebMonitorSubscriptionActionResult Failure(
        string message,
        HttpStatusCode statusCode,
        int internalErrorCode)
    {
        return Failure(new DarkWebMonitorSubscriptionCallError(message, statusCode, internalErrorCode));
    }
}
