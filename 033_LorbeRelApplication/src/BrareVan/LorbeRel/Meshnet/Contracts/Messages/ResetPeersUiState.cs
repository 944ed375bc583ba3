using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Messages;

/// <summary>
/// Shows the meshnet peer with the given address as disconnected again.
/// </summary>
public sealed class ResetPeersUiState : IEvent
{
    public ResetPeersUiState(string ip)
    {
        Ip = ip;
    }

    public string Ip { get; }
}
