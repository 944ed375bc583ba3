/*
 * API request event built from a DNS timing and a response message, with the fixed summary
 * "Requested OAuth token creation".
 */
using System.Net.Http;

namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestTokenCreationMessagingBusEvent : ApiRequestEventBase
{
    public RequestTokenCreationMessagingBusEvent(int dnsResolutionTime, HttpResponseMessage responseMessage)
        : base(dnsResolutionTime, responseMessage, "Requested OAuth token creation")
    {
    }
}
