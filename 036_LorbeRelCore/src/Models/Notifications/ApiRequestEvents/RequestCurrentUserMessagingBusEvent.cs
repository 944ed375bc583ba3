/*
 * Messaging-bus API request event built from a DNS timing and a response message, tagged
 * "Requested current user".
 */
using System.Net.Http;

namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestCurrentUserMessagingBusEvent : ApiRequestEventBase
{
    public RequestCurrentUserMessagingBusEvent(int dnsResolutionTime, HttpResponseMessage responseMessage)
        : base(dnsResolutionTime, responseMessage, "Requested current user")
    {
    }
}
