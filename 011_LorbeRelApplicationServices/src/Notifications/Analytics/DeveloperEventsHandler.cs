/*
 * Forwards each developer analytics event's message straight to the analytics info log, completing
 * synchronously.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class DeveloperEventsHandler : IEventHandler<DeveloperAnalyticsEvent>
{
    private readonly IBridaLiaAnalytics _analytics;

    public DeveloperEventsHandler(IBridaLiaAnalytics analytics)
    {
        _analytics = analytics;
    }
    
    public Task Handle(DeveloperAnalyticsEvent notification, CancellationToken cancellationToken)
    {
        // Unlike the other analytics handlers, this one has no toggle gate, so messages are logged
        // whether or not app events are enabled.
        _analytics.LogInfo(notification.Message);
        
        return Task.CompletedTask;
    }
}
