/*
 * Names three tunnel states: connected, service connection failed, disconnect started.
 */
namespace Liberation.Vpn.ValsaLia.WinTun.Management
{
    public enum ValsaLiaState
    {
        Connected,
        ConnectionWithServiceFailed,
        DisconnectInitialized
    }
}
