/*
 * Lists the UI connection states that ConnectionStateService stores and resolvers return;
 * Disconnected comes first, so it is the enum's default value.
 */
namespace LorbeRel.Application.ViewModels.Connection.States;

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
    CheckingPreferencesOnAutoConnect,

    // Members the application's callers use
    AutoConnectFailed,
    Offline
}
