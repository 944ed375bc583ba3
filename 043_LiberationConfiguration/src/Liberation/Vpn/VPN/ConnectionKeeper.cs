namespace Liberation.Vpn.VPN
{
    /// <summary>
    /// Handed to a VPN manager by the service that keeps a connection up; the manager only holds it.
    /// </summary>
    public class ConnectionKeeper
    {
    }
}
