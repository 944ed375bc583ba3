/*
 * Holds editable string defaults for the tunnel adapter name, the allowed IP range, and the
 * adapter address, mask and gateway for VPN-only, meshnet-only and combined setups, plus meshnet
 * keys. Every value is a plain settable string that is never parsed or checked here. The
 * Description and Category attributes let tools that read System.ComponentModel metadata label and
 * group the properties.
 */
using System.ComponentModel;

namespace DraviRel.Telio.Entities
{
    public class DefaultTelioProperties
    {
        /// <summary>
        /// Plain default name for the adapter; nothing in this class enforces it.
        /// </summary>
        public string AdapterName { get; set; } = "ValsaLia";

        public string AllowedIps { get; set; } = "0.0.0.0/0";

        // Used if only VPN is used.
        [Description("Telio adapter IP if only VPN is used")]
        [Category("TelioVpn")]
        public string VpnAdapterIp { get; set; } = "10.5.0.2";

        // Used if only VPN is used.
        [Description("Telio adapter net mask if only VPN is used")]
        [Category("TelioVpn")]
        public string VpnAdapterNetMask { get; set; } = "255.255.0.0";

        // Used if only VPN is used.
        [Description("Telio adapter getaway if only VPN is used")]
        [Category("TelioVpn")]
        public string VpnGatewayIp { get; set; } = "0.0.0.0";

        // Used for VPN and meshnet.
        [Description("Private keys used for meshnet connection")]
        [Category("TelioMeshnet")]
        public string MeshnetPrivateKey { get; set; } = "<MESHNET_PRIVATE_KEY>";

        // Used if only meshnet is used.
        [Description("Telio adapter IP if only meshnet is used. Set it before using it")]
        [Category("TelioMeshnet")]
        public string MeshnetAdapterIp { get; set; } = "100.64.X.X";

        // Used if only meshnet is used.
        [Description("Telio adapter net mask if only meshnet is used")]
        [Category("TelioMeshnet")]
        public string MeshnetAdapterNetMask { get; set; } = "255.192.0.0";

        // Used only if meshnet and vpn is used for more than two devices.
        [Description("Telio adapter IP if meshnet and vpn is used. Set it before using it")]
        [Category("TelioMeshnetAndVpn")]
        public string MeshnetVpnAdapterIp { get; set; } = "100.64.X.X";

        // Used only if meshnet and vpn is used for more than two devices.
        [Description("Telio adapter net mask if meshnet and vpn is used")]
        [Category("TelioMeshnetAndVpn")]
        public string MeshnetVpnAdapterNetMask { get; set; } = "255.192.0.0";

        // Used only if meshnet and vpn is used for more than two devices.
        [Description("Telio adapter getaway if meshnet and vpn is used")]
        [Category("TelioMeshnetAndVpn")]
        public string MeshnetVpnGatewayIp { get; set; } = "0.0.0.0";

        // Used for VPN and meshnet.
        [Description("Meshnet peer public key for connection")]
        [Category("Routing")]
        public string MeshnetPeerPublicKey { get; set; } = "j/+0LKxj34XO1kEC9yqpdHdUGzgm4aHbxSeeFgvnyng=";
    }
}
