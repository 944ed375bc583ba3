namespace Liberation.Vpn.VPN
{
    /// <summary>
    /// Tunnel errors a VPN manager can answer with a reconnect.
    /// </summary>
    public enum VpnReconnectErrorType
    {
        Unknown,
        RequiresApiReconnect,
        Unsecured,
        UnknownAt291,
        Kill,
        NetworkUnreachable,
        SendHandshakeInitiationUdp,
        HandshakeDidNotComplete
    }
}
