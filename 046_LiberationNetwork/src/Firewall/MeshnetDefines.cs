namespace Liberation.Network.Firewall
{
    internal class MeshnetDefines
    {
        public const string MESHNET_IPV4_SUBNET_WITH_MASK = "100.64.0.0/10";
        public const string MESHNET_IPV4_SUBNET_START = "100.64.0.0";
        public const string MESHNET_IPV4_SUBNET_END = "100.127.255.255";
        public const ushort DALROFEN_TCP_PORT = 49111;
    }
}
