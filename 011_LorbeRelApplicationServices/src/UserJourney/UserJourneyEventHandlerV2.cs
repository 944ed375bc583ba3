/*
 * Relays UserJourneyInteractionGenerated events from the pub-sub event target to every user
 * journey flow, using the event's EventName. Events are only received between OnAfterInit, which
 * subscribes, and Dispose, which removes the same handler.
 */
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Audit.Events;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Application.Services.UserJourney;

public class UserJourneyEventHandlerV2 : IAfterInit, IDisposable
{
    private readonly IEnumerable<IUserJourneyFlow> _userJourneyFlows;
    private readonly IEventTarget _eventTarget;
    private readonly ILogger _logger;

    public UserJourneyEventHandlerV2(IEnumerable<IUserJourneyFlow> userJourneyFlows,
        IEventTarget eventTarget,
        ILoggerFactory loggerFactory)
    {
        _userJourneyFlows = userJourneyFlows;
        _eventTarget = eventTarget;
        _logger = loggerFactory.CreateLogger("UserJourneyLogger");
    }

    public Task OnAfterInit()
    {
        _eventTarget.Subscribe<UserJourneyInteractionGenerated>(Handler);
        return Task.CompletedTask;
    }

    private Task Handler(UserJourneyInteractionGenerated arg, CancellationToken ct)
    {
        // The subscriber's token ct is not forwarded. Flows receive CancellationToken.None, so
        // they cannot be cancelled through the subscription.
        return ProcessUserJourneyEvent(arg.EventName, CancellationToken.None);
    }

    private Task ProcessUserJourneyEvent(string userJourneyEvent, CancellationToken ct)
    {
        _logger.LogDebug("Handling UserJourney event from ILogger: {EventName} fired", userJourneyEvent);
        return Task.WhenAll(_userJourneyFlows.Select(x => x.ProcessEvent(userJourneyEvent, ct)));
    }

    public void Dispose()
    {
        // The method group creates a new delegate here, but delegates with the same target and
        // method compare equal, so it matches the one passed to Subscribe.
        _eventTarget.Unsubscribe<UserJourneyInteractionGenerated>(Handler);
    }
}
