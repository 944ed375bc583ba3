/*
 * Lists the states the connection page can show, each with a fixed numeric value.
 */
namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States
{
    /// <summary>
    /// Possible connection page states representation.
    /// </summary>
    public enum ConnectionState
    {
        Disconnected = 0,
        Disconnecting = 1,
        Connecting = 2,
        Connected = 3,
        FindingServer = 4,
        Paused = 5,
        MeshnetConnected = 6,
        AutoConnected = 7,
        AutoConnecting = 8,
        OnTrustedNetwork = 9,
        FindingServerOnAutoConnect = 10,
        CheckingPreferencesOnAutoConnect = 11,

        // Members the application's callers use
        MfaReconnecting,
        /// <summary>
        /// Members without explicit values continue the count, so MfaReconnecting is 12 and this
        /// member is 13.
        /// </summary>
        MfaWaitingForAuth
    }
}
