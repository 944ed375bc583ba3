/*
 * API request event built from a DNS timing and a response message, with the fixed summary
 * "Services credentials request".
 */
using System.Net.Http;

namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestServiceCredentialsMessagingBusEvent : ApiRequestEventBase
{
    public RequestServiceCredentialsMessagingBusEvent(int dnsResolutionTime, HttpResponseMessage responseMessage)
        : base(dnsResolutionTime, responseMessage, "Services credentials request")
    {
    }
}
