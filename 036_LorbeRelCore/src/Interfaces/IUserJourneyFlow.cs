/*
 * Processes a named user-journey event asynchronously, honoring a cancellation token.
 */
namespace LorbeRel.Core.Interfaces;

public interface IUserJourneyFlow
{
    Task ProcessEvent(string userJourneyEventName, CancellationToken cancellationToken);
}
