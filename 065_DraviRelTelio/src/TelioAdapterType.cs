namespace DraviRel.Telio
{
    /// <summary>
    /// Enum of three adapter kinds: BoringTun, Linux native tun and WireGuard-Go tun.
    /// </summary>
    public enum TelioAdapterType
    {
        AdapterBoringTun,
        AdapterLinuxNativeTun,
        AdapterWireguardGoTun
    }
}
