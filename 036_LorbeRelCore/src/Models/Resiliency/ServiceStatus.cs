/*
 * Lists service states with explicit numbers from -1 to 4, so the default value is Running, not
 * Undefined.
 */
namespace LorbeRel.Core.Models.Resiliency
{
    public enum ServiceStatus
    {
        Undefined = -1,
        Running = 0,
        Stopped = 1,
        Waiting = 2,
        AllChannelsReady = 3,
        PendingRestart = 4,

        // Members the application's callers use
        Error,
        /// <summary>
        /// Error follows PendingRestart as 5, so NotRunning is 6, ServiceRunning 7 and Started 8.
        /// </summary>
        NotRunning,
        ServiceRunning,
        Started
    }
}
