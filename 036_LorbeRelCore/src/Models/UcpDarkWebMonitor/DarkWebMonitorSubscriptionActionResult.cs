/*
 * Carries the outcome of a subscription call: either a converted subscription or an error. Success
 * depends only on whether Error is null. A result built directly with both arguments null
 * therefore counts as successful yet holds no subscription.
 */
using System.Net;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public readonly struct DarkWebMonitorSubscriptionActionResult
{
    public DarkWebMonitorSubscriptionActionResult(DarkWebMonitorSubscription? subscription, DarkWebMonitorSubscriptionCallError? error)
    {
        Subscription = subscription;
        Error = error;
    }

    public DarkWebMonitorSubscription? Subscription { get; }

    public DarkWebMonitorSubscriptionCallError? Error { get; }

    /// <summary>
    /// A success result can still have a null Subscription if the constructor was called directly.
    /// </summary>
    public bool IsSuccessful => Error is null;

    public static DarkWebMonitorSubscriptionActionResult Success(DarkWebMonitorSubscriptionCoreModel subscription)
    {
        // The core model is converted here, so callers of Success never handle the raw model.
        return new DarkWebMonitorSubscriptionActionResult(subscription.ToDarkWebMonitorSubscription(), error: null);
    }

    public static DarkWebMonitorSubscriptionActionResult Failure(DarkWebMonitorSubscriptionCallError error)
    {
        return new DarkWebMonitorSubscriptionActionResult(subscription: null, error);
    }

    /// <summary>
    /// Shortcut that builds the error object, whose constructor turns the integer code into a
    /// reason.
    /// </summary>
    public static DarkWebMonitorSubscriptionActionResult Failure(string message, HttpStatusCode statusCode, int internalErrorCode)
    {
        return Failure(new DarkWebMonitorSubscriptionCallError(message, statusCode, internalErrorCode));
    }
}
