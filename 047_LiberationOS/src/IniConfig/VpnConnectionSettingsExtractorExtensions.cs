/*
 * Reads VPN connection settings from an IniConfig by fixed section and key names; each accessor
 * returns an empty string when its entry is absent.
 */
namespace Liberation.OS.IniConfig
{
    public static class VpnConnectionSettingsExtractorExtensions
    {
        //Well-known ini file section headers:
        private const string Interface = "Interface";
        private const string Peer = "Peer";

        /// <summary>
        /// Names match case-sensitively because the Sections dictionaries use the default string
        /// comparer, so a "[interface]" header or "privatekey" key is not found.
        /// </summary>
        public static string PrivateKey(this IniConfig iniConfig) => iniConfig[Interface, "PrivateKey"];

        public static string AdapterAddress(this IniConfig iniConfig) => iniConfig[Interface, "Address"];

        public static string DNS(this IniConfig iniConfig) => iniConfig[Interface, "DNS"];

        public static string PrivateKeyType(this IniConfig iniConfig) => iniConfig[Interface, "KeyType"];

        public static string Endpoint(this IniConfig iniConfig) => iniConfig[Peer, "Endpoint"];

        public static string PublicKey(this IniConfig iniConfig) => iniConfig[Peer, "PublicKey"];
        public static string AllowedIPs(this IniConfig iniConfig) => iniConfig[Peer, "AllowedIPs"];
    }
}
