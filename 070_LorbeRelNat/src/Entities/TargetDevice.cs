namespace LorbeRel.Nat.Entities
{
    /// <summary>
    /// The adapter forwarded client traffic leaves through: the main adapter, the ValsaLia
    /// tunnel, or the OpenVPN adapter.
    /// </summary>
    public enum TargetDevice
    {
        None,
        Valsalia,
        Openvpn
    }
}
