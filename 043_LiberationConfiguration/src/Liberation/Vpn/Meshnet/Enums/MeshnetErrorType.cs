namespace Liberation.Vpn.Meshnet.Enums
{
    /// <summary>
    /// Which meshnet step failed.
    /// </summary>
    public enum MeshnetErrorType
    {
        Start,
        AdapterFound,
        FilterIncomingConnection,
        RemoveDevice
    }
}
