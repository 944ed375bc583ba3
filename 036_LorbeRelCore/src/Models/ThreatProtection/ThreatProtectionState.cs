/*
 * Lists threat protection states, with Stopped as 0 and the later members running from Disabled at
 * 4 to Stopping at 9.
 */
namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum ThreatProtectionState
    {
        Stopped,
        StartPending,
        StopPending,
        Running,

        // Members the application's callers use
        Disabled,
        Enabled,
        On,
        Started,
        Starting,
        Stopping
    }
}
