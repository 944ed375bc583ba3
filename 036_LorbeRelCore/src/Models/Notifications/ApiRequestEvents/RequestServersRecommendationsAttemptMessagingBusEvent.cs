/*
 * Copies the DTO's timing, status, protocol and URL into the API-request event base, with an empty
 * final string.
 */
namespace LorbeRel.Core.Models.Notifications.ApiRequestEvents;

public class RequestServersRecommendationsAttemptMessagingBusEvent : ApiRequestEventBase
{
    public RequestServersRecommendationsAttemptMessagingBusEvent(ServerAnalyticsEventDto dto) : base(
        dto.DnsResolutionTime, dto.RequestDuration, dto.StatusCode, dto.TransferProtocol, dto.Url, string.Empty)
    {
    }
}
