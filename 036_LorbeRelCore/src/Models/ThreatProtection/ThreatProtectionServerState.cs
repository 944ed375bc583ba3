namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// Whether the threat protection service can take calls: ready, up with its gRPC channel not
    /// ready yet, or failed to start.
    /// </summary>
    public enum ThreatProtectionServerState
    {
        Ready,
        GrpcChannelNotReady,
        Faulted
    }
}
