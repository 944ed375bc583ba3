namespace Liberation.Vpn.Meshnet.Enums
{
    public enum MeshnetReturnStatus
    {
        Error,
        Success,
        Failure
    }
}
