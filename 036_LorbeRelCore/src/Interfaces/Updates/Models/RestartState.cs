/*
 * Restart situations; None is zero, so an unset value reads as None.
 */
namespace LorbeRel.Core.Interfaces.Updates.Models;

public enum RestartState
{
    None,
    Restarted,

    // Members the application's callers use
    AfterSuccessfulUpdate,
    AppRestart,
    InteractiveUpdatePending,
    NotRestarting,
    Relaunch,
    SystemRestart,
    SystemRestartBeforeContinuing
}
