/*
 * Maps a server analytics DTO onto the API-request event base, passing an empty string as the
 * final argument.
 */
namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestServersAttemptMessagingBusEvent : ApiRequestEventBase
{
    public RequestServersAttemptMessagingBusEvent(ServerAnalyticsEventDto dto)
        : base(dto.DnsResolutionTime, dto.RequestDuration, dto.StatusCode, dto.TransferProtocol, dto.Url,
            string.Empty)
    {
    }
}
