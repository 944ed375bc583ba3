/*
 * Maps a server analytics DTO onto the API-request event base, with text shared by the success and
 * user-interrupt events.
 */
namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestServersRuntimeExceptionMessagingBusEvent : ApiRequestEventBase
{
    public RequestServersRuntimeExceptionMessagingBusEvent(ServerAnalyticsEventDto dto) : base(dto.DnsResolutionTime,
        dto.RequestDuration, dto.StatusCode, dto.TransferProtocol, dto.Url, "Requested server status")
    {
    }
}
