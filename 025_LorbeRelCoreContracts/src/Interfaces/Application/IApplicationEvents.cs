/*
 * Exposes two application lifecycle events, one for deactivation, one for shutdown starting.
 */
namespace LorbeRel.Core.Contracts.Interfaces.Application;

public interface IApplicationEvents
{
    event EventHandler Deactivated;

    event EventHandler ShutdownStarted;
}
