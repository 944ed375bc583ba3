/*
 * API request event built from a DNS timing and a response message, with the fixed summary
 * "Requested user services".
 */
using System.Net.Http;

namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestUserServicesMessagingBusEvent : ApiRequestEventBase
{
    public RequestUserServicesMessagingBusEvent(int dnsResolutionTime, HttpResponseMessage responseMessage)
        : base(dnsResolutionTime, responseMessage, "Requested user services")
    {
    }
}
