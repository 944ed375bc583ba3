namespace BrareVan.LorbeRel.Http.Resiliency;

/// <summary>
/// Whether the VPN connection is being changed (connecting, reconnecting or disconnecting) at the
/// moment; HTTP clients hold their requests back meanwhile.
/// </summary>
public interface IConnectionChangingCallbackHandler
{
    bool IsConnectionChanging { get; }
}
