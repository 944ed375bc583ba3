/*
 * Bundles a failed subscription call's message, HTTP status and a reason enum. The reason is
 * derived from an integer code supplied by the caller.
 */
using System.Net;
using LorbeRel.Core.Enums.UcpDarkWebMonitor;

namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public class DarkWebMonitorSubscriptionCallError
{
    public DarkWebMonitorSubscriptionCallError(string message, HttpStatusCode statusCode, int internalErrorCode)
    {
        Message = message;
        StatusCode = statusCode;
        // A code that is not defined in the reason enum falls back to the enum's default value,
        // zero, rather than casting to an undefined member.
        ErrorReason = Enum.IsDefined(typeof(DarkWebMonitorSubscriptionsApiErrorReason), internalErrorCode) 
            ? (DarkWebMonitorSubscriptionsApiErrorReason)internalErrorCode
            : default;
    }

    public string Message { get; }

    public HttpStatusCode StatusCode { get; }

    public DarkWebMonitorSubscriptionsApiErrorReason ErrorReason { get; }
}
