namespace LorbeRel.Nat.Entities
{
    /// <summary>
    /// A TCP or UDP port in host byte order; 0 stands for a packet without ports (ICMP).
    /// </summary>
    public readonly record struct Port(ushort Value)
    {
        public static Port New(ushort value) => new Port(value);

        public override string ToString() => Value.ToString();
    }

    public record struct IpPort
    {
        public IpV4 Ip;
        public Port Port;

        public override string ToString() => $"{Ip}:{Port}";
    }

    /// <summary>
    /// Local is the packet's source and Remote its destination.
    /// </summary>
    public record struct IpPortPair
    {
        public IpPort Local;
        public IpPort Remote;

        public override string ToString() => $"{Local}->{Remote}";
    }

    /// <summary>
    /// Keys a back mapping: the port taken on the gateway and the outside endpoint it talks to.
    /// </summary>
    public record struct NatPortKey
    {
        public Port GatewayPort;
        public IpPort Out;
    }

    /// <summary>
    /// One translated connection: the client endpoint behind the gateway and the gateway port it
    /// goes out on.
    /// </summary>
    public class NatMapItem
    {
        public IpPort Client { get; set; }
        public IpV4 Gateway { get; set; }
        public NatPortKey Key { get; set; }
        public DateTime LastUsed { get; set; }
        internal bool UsedSinceCleanup { get; set; }

        public override string ToString() => $"{Client} via {Gateway}:{Key.GatewayPort} to {Key.Out}";
    }

    public class ClientRights
    {
        public bool LocalNetworkAccess { get; set; }
    }

    /// <summary>
    /// Values are the IPv4 protocol numbers, so the header's protocol byte casts straight to it.
    /// </summary>
    public enum ProtocolKind : byte
    {
        None = 0,
        Icmp = 1,
        Tcp = 6,
        Udp = 17
    }

    public enum TargetInterface
    {
        /// <summary>The packet is dropped.</summary>
        None,
        Forward,
        NetworkToLocalMachine
    }
}
