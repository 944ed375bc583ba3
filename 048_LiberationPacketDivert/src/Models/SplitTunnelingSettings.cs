using System.Collections.Generic;

namespace Liberation.PacketDivert.Models
{
    /// <summary>
    /// Off is 0, so a default mode value leaves split tunneling off.
    /// </summary>
    public enum SplitTunnelingMode
    {
        Off = 0,
        VpnDisabledForApps,
        VpnEnabledForApps
    }

    public class SplitTunnelingSettings
    {
        /// <summary>
        /// Whitelisted apps skip the split rules; the weight and port stay null unless passed.
        /// </summary>
        public SplitTunnelingSettings(SplitTunnelingMode splitTunnelingMode, IEnumerable<AppInfo> appList, IpAddressConfiguration localIpAddressConfiguration, IpAddressConfiguration vpnIpAddressConfiguration, IEnumerable<AppInfo> whitelistedApps, byte? mainRuleWeight = null, short? vpnBootstrapperPort = null)
        {
            SplitTunnelingMode = splitTunnelingMode;
            AppList = appList;
            LocalIpAddressConfiguration = localIpAddressConfiguration;
            VpnIpAddressConfiguration = vpnIpAddressConfiguration;
            WhitelistedApps = whitelistedApps;
            MainRuleWeight = mainRuleWeight;
            VpnBootstrapperPort = vpnBootstrapperPort;
        }

        public IpAddressConfiguration VpnIpAddressConfiguration { get; set; }
        public IpAddressConfiguration LocalIpAddressConfiguration { get; set; }
        public IEnumerable<AppInfo> AppList { get; set; }
        public IEnumerable<AppInfo> WhitelistedApps { get; set; }
        public SplitTunnelingMode SplitTunnelingMode { get; set; }
        public byte? MainRuleWeight { get; set; }
        public short? VpnBootstrapperPort { get; set; }
    }
}
