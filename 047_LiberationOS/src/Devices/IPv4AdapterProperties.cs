namespace Liberation.OS.Devices
{
    /// <summary>
    /// The IPv4 settings of one adapter as Windows reports them.
    /// </summary>
    public class IPv4AdapterProperties
    {
        public IPv4AdapterProperties(int index, int mtu, bool isDhcpEnabled)
        {
            Index = index;
            Mtu = mtu;
            IsDhcpEnabled = isDhcpEnabled;
        }

        public int Index { get; }

        public int Mtu { get; }

        public bool IsDhcpEnabled { get; }
    }
}
