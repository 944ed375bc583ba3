/*
 * Connection states shown in the side panel, including auto-connect, meshnet, paused and
 * trusted-network variants.
 */
namespace LorbeRel.Application.Core.ViewModels.SidePanel.Connection;

public enum ConnectionState
{
    Disconnected,
    Disconnecting,
    Connecting,
    Connected,
    FindingServer,
    Paused,
    MeshnetConnected,
    AutoConnected,
    AutoConnecting,
    OnTrustedNetwork,
    FindingServerOnAutoConnect,
    CheckingPreferencesOnAutoConnect
}
