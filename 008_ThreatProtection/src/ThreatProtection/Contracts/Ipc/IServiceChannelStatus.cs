namespace ThreatProtection.Contracts.Ipc
{
    /// <summary>
    /// The IPC channel the client uses to reach the threat-protection service's channel-status
    /// endpoint. Callers only hold it; they call no member of it.
    /// </summary>
    public interface IServiceChannelStatus
    {
    }
}
