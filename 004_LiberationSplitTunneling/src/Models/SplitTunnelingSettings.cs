/*
 * Bundles the input for enabling split tunnelling: the mode, the apps it covers, local and VPN
 * address configurations, and two optional weights.
 */
using System.Collections.Generic;

namespace Liberation.SplitTunneling.Models
{
    public enum SplitTunnelingMode
    {
        Off = 0,
        VpnDisabledForApps,
        VpnEnabledForApps
    }

    public class SplitTunnelingSettings
    {
        public SplitTunnelingSettings(SplitTunnelingMode splitTunnelingMode, IEnumerable<AppInfo> appList, IpAddressConfiguration localIpAddressConfiguration, IpAddressConfiguration vpnIpAddressConfiguration = null, byte? mainRuleWeight = null, short? sublayerWeight = null)
        {
            SplitTunnelingMode = splitTunnelingMode;
            AppList = appList;
            VpnIpAddressConfiguration = vpnIpAddressConfiguration;
            LocalIpAddressConfiguration = localIpAddressConfiguration;
            MainRuleWeight = mainRuleWeight;
            SublayerWeight = sublayerWeight;
        }

        public IpAddressConfiguration VpnIpAddressConfiguration { get; set; }
        public IpAddressConfiguration LocalIpAddressConfiguration { get; set; }
        /// <summary>
        /// Stored as given without copying, so a lazily evaluated query passed in is re-run each
        /// time this is enumerated.
        /// </summary>
        public IEnumerable<AppInfo> AppList { get; set; }
        public SplitTunnelingMode SplitTunnelingMode { get; set; }
        /// <summary>
        /// The nullable types bound the ranges: rule weight 0 to 255, sublayer weight -32768 to
        /// 32767, and null means no value was supplied.
        /// </summary>
        public byte? MainRuleWeight { get; set; }
        public short? SublayerWeight { get; set; }
    }
}
