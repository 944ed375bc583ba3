/*
 * Kinds of update information shown in settings; NoInfo, being first, is the enum's default value.
 */
namespace LorbeRel.Application.ViewModels.Settings.Update;

public enum UpdateInfoType
{
    NoInfo,
    UpdateInstalled,
    SystemRebootRequired,
    AppShutdownRequested,
    AppShutdownRequestedFromSandbox,

    // Members the application's callers use
    SystemRebootRequiredByUpdater,
    SystemRebootRequiredByUpdaterNoForce
}
