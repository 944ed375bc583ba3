/*
 * Lists the kinds of update information a dialog can show, from none through reboot and shutdown
 * requests.
 */
namespace LorbeRel.Application.UIServices.Update
{
    public enum UpdateInfoType
    {
        NoInfo,
        UpdateInstalled,
        SystemRebootRequired,
        AppShutdownRequested,
        AppShutdownRequestedFromSandbox,

        // Members the application's callers use
        SystemRebootRequiredByUpdater
    }
}
