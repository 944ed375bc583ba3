/*
 * API request event built from a DNS timing and a response message, with the fixed summary
 * "Requested token renewal".
 */
using System.Net.Http;

namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestTokenRenewMessagingBusEvent : ApiRequestEventBase
{
    public RequestTokenRenewMessagingBusEvent(int dnsResolutionTime, HttpResponseMessage responseMessage)
        : base(dnsResolutionTime, responseMessage, "Requested token renewal")
    {
    }
}
