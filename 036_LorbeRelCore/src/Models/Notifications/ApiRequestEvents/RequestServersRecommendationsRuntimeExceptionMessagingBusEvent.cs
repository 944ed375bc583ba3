/*
 * Maps a server analytics DTO onto the API-request event base with the same fixed text that the
 * recommendations success and user-interrupt events use.
 */
namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestServersRecommendationsRuntimeExceptionMessagingBusEvent : ApiRequestEventBase
{
    public RequestServersRecommendationsRuntimeExceptionMessagingBusEvent(ServerAnalyticsEventDto dto) : base(
        dto.DnsResolutionTime, dto.RequestDuration, dto.StatusCode, dto.TransferProtocol, dto.Url,
        "Requested server loads with limit")
    {
    }
}
