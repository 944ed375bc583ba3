namespace Liberation.Vpn.Meshnet.Enums
{
    public enum MeshnetState
    {
        Off,
        Starting,
        Connected,
        Stopping,
        On
    }
}
