/*
 * Enabling analytics is asynchronous and cancellable; disabling is synchronous.
 */
namespace LorbeRel.Core.Interfaces.Analytics;

public interface IAppAnalytics
{
    Task EnableAnalytics(CancellationToken ct = default);
    void DisableAnalytics();
}
