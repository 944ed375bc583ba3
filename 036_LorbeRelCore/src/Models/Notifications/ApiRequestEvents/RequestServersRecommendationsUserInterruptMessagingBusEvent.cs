/*
 * Maps a server analytics DTO onto the API-request event base, passing the same fixed text as the
 * recommendations success event.
 */
namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestServersRecommendationsUserInterruptMessagingBusEvent : ApiRequestEventBase
{
    public RequestServersRecommendationsUserInterruptMessagingBusEvent(ServerAnalyticsEventDto dto) : base(
        dto.DnsResolutionTime, dto.RequestDuration, dto.StatusCode, dto.TransferProtocol, dto.Url,
        "Requested server loads with limit")
    {
    }
}
