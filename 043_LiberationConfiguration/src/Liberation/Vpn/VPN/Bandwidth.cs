namespace Liberation.Vpn.VPN
{
    /// <summary>
    /// Bytes moved through the tunnel so far.
    /// </summary>
    public class Bandwidth
    {
        public long BytesReceived { get; set; }
        public long BytesSent { get; set; }
    }
}
