namespace Liberation.Vpn.VPN
{
    /// <summary>
    /// Why a tunnel failed, as a VPN manager reports it.
    /// </summary>
    public enum VpnErrorType
    {
        UnexpectedlyDroppedConnection,
        AuthenticationFailure,
        NotFound
    }
}
