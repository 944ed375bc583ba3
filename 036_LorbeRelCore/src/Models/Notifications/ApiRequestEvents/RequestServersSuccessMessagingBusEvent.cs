/*
 * Copies the DTO's timing, status code, protocol and URL into the API-request event base, along
 * with fixed text.
 */
namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestServersSuccessMessagingBusEvent : ApiRequestEventBase
{
    public RequestServersSuccessMessagingBusEvent(ServerAnalyticsEventDto dto) : base(dto.DnsResolutionTime,
        dto.RequestDuration, dto.StatusCode, dto.TransferProtocol, dto.Url, "Requested server status")
    {
    }
}
