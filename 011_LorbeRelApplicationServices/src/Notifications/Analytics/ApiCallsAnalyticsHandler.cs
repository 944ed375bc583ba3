/*
 * Forwards eight message-bus events about server-list and server-recommendation requests to the
 * analytics service, with one handler method for each event type and outcome (success, runtime
 * exception, user interrupt, attempt). Every handler takes the same steps. It clears the transfer
 * protocol on the event's request parameters. It then calls the matching analytics method with an
 * empty string, the fixed -1 DNS timing, the event's request duration and those parameters. No
 * state is kept between messages, and each handler returns a completed task.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.ApiRequestEvents;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class ApiCallsAnalyticsHandler :
    IHandleMessage<RequestServersSuccessMessagingBusEvent>,
    IHandleMessage<RequestServersRuntimeExceptionMessagingBusEvent>,
    IHandleMessage<RequestServersUserInterruptMessagingBusEvent>,
    IHandleMessage<RequestServersAttemptMessagingBusEvent>,
    IHandleMessage<RequestServersRecommendationsSuccessMessagingBusEvent>,
    IHandleMessage<RequestServersRecommendationsRuntimeExceptionMessagingBusEvent>,
    IHandleMessage<RequestServersRecommendationsUserInterruptMessagingBusEvent>,
    IHandleMessage<RequestServersRecommendationsAttemptMessagingBusEvent>
{
    /// <summary>
    /// Passed as the second argument of every analytics call below. These events carry no DNS
    /// timing of their own, so all eight handlers send this same fixed value.
    /// </summary>
    private const int UnspecifiedDnsResolutionTime = -1;
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

    public ApiCallsAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }

    /// <summary>
    /// Handles a successful server-list request. The first argument is always empty and the
    /// duration is taken straight from the event, so a RequestDuration of 350 is reported as 350
    /// next to the DNS value -1.
    /// </summary>
    public Task Handle(RequestServersSuccessMessagingBusEvent message)
    {
        // The protocol is cleared on the message's parameters before they are passed on, so
        // analytics receives them with an empty protocol whatever value the event carried.
        message.ApiRequestParameters.TransferProtocol = string.Empty;
        _bridaLiaAnalytics.RequestServersSuccess(
            string.Empty,
            UnspecifiedDnsResolutionTime,
            message.RequestDuration,
            message.ApiRequestParameters);
        // Nothing is awaited here: the analytics call runs synchronously and the returned task is
        // already complete.
        return Task.CompletedTask;
    }

    public Task Handle(RequestServersRuntimeExceptionMessagingBusEvent message)
    {
        message.ApiRequestParameters.TransferProtocol = string.Empty;
        _bridaLiaAnalytics.RequestServersRuntimeException(
            string.Empty,
            UnspecifiedDnsResolutionTime,
            message.RequestDuration,
            message.ApiRequestParameters);
        return Task.CompletedTask;
    }

    public Task Handle(RequestServersUserInterruptMessagingBusEvent message)
    {
        message.ApiRequestParameters.TransferProtocol = string.Empty;
        _bridaLiaAnalytics.RequestServersUserInterrupt(
            string.Empty,
            UnspecifiedDnsResolutionTime,
            message.RequestDuration,
            message.ApiRequestParameters);
        return Task.CompletedTask;
    }

    public Task Handle(RequestServersAttemptMessagingBusEvent message)
    {
        message.ApiRequestParameters.TransferProtocol = string.Empty;
        _bridaLiaAnalytics.RequestServersAttempt(
            string.Empty,
            UnspecifiedDnsResolutionTime,
            message.RequestDuration,
            message.ApiRequestParameters);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The four recommendation handlers match the four server-list handlers and differ only in
    /// which analytics method they call, so any change to the argument order must be made in all
    /// eight.
    /// </summary>
    public Task Handle(RequestServersRecommendationsSuccessMessagingBusEvent message)
    {
        message.ApiRequestParameters.TransferProtocol = string.Empty;
        _bridaLiaAnalytics.RequestServersRecommendationsSuccess(
            string.Empty,
            UnspecifiedDnsResolutionTime,
            message.RequestDuration,
            message.ApiRequestParameters);
        return Task.CompletedTask;
    }

    public Task Handle(RequestServersRecommendationsRuntimeExceptionMessagingBusEvent message)
    {
        message.ApiRequestParameters.TransferProtocol = string.Empty;
        _bridaLiaAnalytics.RequestServersRecommendationsRuntimeException(
            string.Empty,
            UnspecifiedDnsResolutionTime,
            message.RequestDuration,
            message.ApiRequestParameters);
        return Task.CompletedTask;
    }

    public Task Handle(RequestServersRecommendationsUserInterruptMessagingBusEvent message)
    {
        message.ApiRequestParameters.TransferProtocol = string.Empty;
        _bridaLiaAnalytics.RequestServersRecommendationsUserInterrupt(
            string.Empty,
            UnspecifiedDnsResolutionTime,
            message.RequestDuration,
            message.ApiRequestParameters);
        return Task.CompletedTask;
    }

    public Task Handle(RequestServersRecommendationsAttemptMessagingBusEvent message)
    {
        message.ApiRequestParameters.TransferProtocol = string.Empty;
        _bridaLiaAnalytics.RequestServersRecommendationsAttempt(
            string.Empty,
            UnspecifiedDnsResolutionTime,
            message.RequestDuration,
            message.ApiRequestParameters);
        return Task.CompletedTask;
    }
}
