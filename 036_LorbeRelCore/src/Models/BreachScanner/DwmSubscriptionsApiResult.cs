/*
 * Result of a subscriptions API call: either a subscriptions record or an error carrying the
 * message, the HTTP status and an internal code mapped to a reason enum. The static factories
 * build each side, and success is decided only by whether Error is null.
 */
using System;
using System.Net;
using LorbeRel.Core.Enums.DarkWebMonitor;

namespace LorbeRel.Core.Models.BreachScanner;

public class DwmSubscriptionCallError
{
    public DwmSubscriptionCallError(string message, HttpStatusCode statusCode, int internalErrorCode)
    {
        Message = message;
        StatusCode = statusCode;
        // Any code with no matching enum member becomes Unknown, so ErrorReason never holds an
        // undefined enum value.
        ErrorReason = Enum.IsDefined(typeof(DarkWebMonitorSubscriptionsApiErrorReason), internalErrorCode)
            ? (DarkWebMonitorSubscriptionsApiErrorReason)internalErrorCode
            : DarkWebMonitorSubscriptionsApiErrorReason.Unknown;
    }

    public string Message { get; }

    public HttpStatusCode StatusCode { get; }

    public DarkWebMonitorSubscriptionsApiErrorReason ErrorReason { get; }
}

public readonly struct DwmSubscriptionsApiResult
{
    public DwmSubscriptionsApiResult(BreachScannerSubscriptions subscriptions, DwmSubscriptionCallError error)
    {
        Subscriptions = subscriptions;
        Error = error;
    }

    public BreachScannerSubscriptions Subscriptions { get; }

    public DwmSubscriptionCallError Error { get; }

    /// <summary>
    /// Only Error is checked, so Success(null) still reports success.
    /// </summary>
    public bool IsSuccessful => Error == null;

    public static DwmSubscriptionsApiResult Success(BreachScannerSubscriptions subscriptions)
    {
        return new DwmSubscriptionsApiResult(subscriptions, null);
    }

    public static DwmSubscriptionsApiResult Failure(DwmSubscriptionCallError error)
    {
        return new DwmSubscriptionsApiResult(null, error);
    }

    /// <summary>
    /// Convenience overload that builds the error, mapping the code as above, then defers to the
    /// other Failure.
    /// </summary>
    public static DwmSubscriptionsApiResult Failure(string message, HttpStatusCode statusCode, int internalErrorCode)
    {
        return Failure(new DwmSubscriptionCallError(message, statusCode, internalErrorCode));
    }
}
