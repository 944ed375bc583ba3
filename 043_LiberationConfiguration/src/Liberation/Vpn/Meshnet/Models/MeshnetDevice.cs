namespace Liberation.Vpn.Meshnet.Models
{
    /// <summary>
    /// A peer of this device's meshnet, known by its public key and its magic DNS name.
    /// </summary>
    public class MeshnetDevice
    {
        public MeshnetDevice(string publicKey, string magicDns)
        {
            PublicKey = publicKey;
            MagicDns = magicDns;
        }

        public string PublicKey { get; }
        public string MagicDns { get; }
    }
}
