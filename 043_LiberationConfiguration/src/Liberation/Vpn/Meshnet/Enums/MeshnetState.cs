namespace Liberation.Vpn.Meshnet.Enums
{
    /// <summary>
    /// Off to On are the tunnel's own states; Disabled and the VPN...MeshnetEnabled values are
    /// the states the client service reports, meshnet combined with the VPN's state.
    /// </summary>
    public enum MeshnetState
    {
        Off,
        Starting,
        Connected,
        Stopping,
        On,
        Disabled,
        VPNDisabledMeshnetEnabled,
        VPNConnectingMeshnetEnabled,
        VPNConnectedMeshnetEnabled
    }
}
