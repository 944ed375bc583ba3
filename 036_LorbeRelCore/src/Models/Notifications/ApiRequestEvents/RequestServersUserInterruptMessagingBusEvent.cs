/*
 * Maps a server analytics DTO onto the API-request event base, with the same fixed text as
 * RequestServersSuccessMessagingBusEvent.
 */
namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestServersUserInterruptMessagingBusEvent : ApiRequestEventBase
{
    public RequestServersUserInterruptMessagingBusEvent(ServerAnalyticsEventDto dto) : base(dto.DnsResolutionTime,
        dto.RequestDuration, dto.StatusCode, dto.TransferProtocol, dto.Url, "Requested server status")
    {
    }
}
