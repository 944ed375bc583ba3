/*
 * Forwards each tap installation progress notification to developer analytics as an
 * information-level event carrying the notification's log message, and completes synchronously.
 */
using FendaTo.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Tap;
using System.Threading;
using System.Threading.Tasks;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class TapAnalyticsHandler : IEventHandler<TapInstallationProgressed>
{
    private readonly IDeveloperAnalytics _developerAnalytics;

    public TapAnalyticsHandler(IDeveloperAnalytics developerAnalytics)
    {
        _developerAnalytics = developerAnalytics;
    }

    /// <summary>
    /// Returns a completed task because the analytics call is made synchronously; the cancellation
    /// token is not consulted.
    /// </summary>
    public Task Handle(TapInstallationProgressed notification, CancellationToken cancellationToken)
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(notification.LogMessage, Microsoft.Extensions.Logging.LogLevel.Information);

        return Task.CompletedTask;
    }
}
