/*
 * Immutable error carrying a message, an HTTP status and a reason decoded from a numeric code.
 */
using LorbeRel.Core.Enums.DarkWebMonitor;
using System;
using System.Net;

namespace LorbeRel.Core.Models.DarkWebMonitor;

public class DarkWebMonitorSubscriptionCallError
{
    public DarkWebMonitorSubscriptionCallError(string message, HttpStatusCode statusCode, int internalErrorCode)
    {
        Message = message;
        StatusCode = statusCode;

        // Enum.IsDefined checks the code against the declared members; any code without a matching
        // member becomes Unknown instead of an undeclared enum value.
        ErrorReason = Enum.IsDefined(typeof(DarkWebMonitorSubscriptionsApiErrorReason), internalErrorCode)
            ? (DarkWebMonitorSubscriptionsApiErrorReason)internalErrorCode
            : DarkWebMonitorSubscriptionsApiErrorReason.Unknown;
    }

    public string Message { get; }

    public HttpStatusCode StatusCode { get; }

    public DarkWebMonitorSubscriptionsApiErrorReason ErrorReason { get; }
}
