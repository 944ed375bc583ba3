/*
 * Handles in-process user journey notifications. Each notification's runtime type name is sent as
 * the event name to every registered user journey flow, and the returned task completes when all
 * flows have processed it.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.Services.UserJourney;

[Obsolete("Use ILogger.LogUserJourneyEvent(string name) instead")]
public class UserJourneyEventHandler<TNotification> : BrareVan.Communication.InProcess.IEventHandler<TNotification>
where TNotification : IUserJourneyEvent
{
    private readonly ILogger _logger;
    private readonly IEnumerable<IUserJourneyFlow> _userJourneyFlows;

    public UserJourneyEventHandler(IEnumerable<IUserJourneyFlow> userJourneyFlows,
        ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.CreateLogger("UserJourneyLogger");
        _userJourneyFlows = userJourneyFlows;
    }

    /// <summary>
    /// GetType gives the concrete runtime class, not TNotification, so a notification of a derived
    /// class reports its own class name.
    /// </summary>
    public Task Handle(TNotification notification, CancellationToken cancellationToken)
        => ProcessUserJourneyEvent(notification.GetType().Name, cancellationToken);

    private Task ProcessUserJourneyEvent(string userJourneyEvent, CancellationToken cancellationToken)
    {
        _logger.LogDebug("UserJourney event: {EventName} fired", userJourneyEvent);

        // WhenAll waits for every flow even if one fails, then surfaces the failures in the
        // returned task. With no flows registered it completes at once.
        return Task.WhenAll(_userJourneyFlows.Select(x => x.ProcessEvent(userJourneyEvent, cancellationToken)));
    }
}
