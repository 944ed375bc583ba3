using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

/// <summary>
/// Carries a <see cref="VpnReconnectRequested"/> over the in-process event bus.
/// </summary>
public sealed class LegacyReconnectRequested : IEvent
{
    public LegacyReconnectRequested(VpnReconnectRequested request)
    {
        Request = request;
    }

    public VpnReconnectRequested Request { get; }
}
