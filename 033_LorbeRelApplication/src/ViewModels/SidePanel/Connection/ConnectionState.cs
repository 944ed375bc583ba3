/*
 * Connection states covering manual, automatic, meshnet, paused, trusted-network, offline and
 * recovery cases. Disconnected is the zero default, and the later members are numbered implicitly
 * in declaration order.
 */
namespace LorbeRel.Application.ViewModels.SidePanel.Connection
{
    public enum ConnectionState
    {
        Disconnected = 0,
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
        Offline,

        // Members the application's callers use
        BadThreatBlockerDnsSetting,
        Recovery
    }
}
