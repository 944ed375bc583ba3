using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

/// <summary>
/// Asks for a VPN connection with the given parameters over the in-process event bus.
/// </summary>
public sealed class LegacyConnectionRequested : IEvent
{
    public LegacyConnectionRequested(UiConnectParameters parameters)
    {
        Parameters = parameters;
    }

    public UiConnectParameters Parameters { get; }
}
