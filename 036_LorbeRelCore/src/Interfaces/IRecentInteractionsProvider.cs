/*
 * Lists recent interactions and attempts to record a new event string.
 */
namespace LorbeRel.Core.Interfaces;

public interface IRecentInteractionsProvider
{
    IEnumerable<string> GetRecentInteractions();
    void TryAddNewEvent(string newEvent);
}
