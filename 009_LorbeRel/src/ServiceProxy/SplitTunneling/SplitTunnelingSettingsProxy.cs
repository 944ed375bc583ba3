/*
 * Split tunneling settings passed to SetSplitTunnelingSettings; Apps and CurrentRunningClientApp
 * default to empty values rather than null.
 */
using LorbeRel.Core.SplitTunneling;
using LorbeRel.ServiceProxy.Settings;

namespace LorbeRel.ServiceProxy.SplitTunneling
{
    public class SplitTunnelingSettingsProxy
    {
        public bool SplitTunnelingEnabled { get; set; }
        public ServiceSplitTunnelingMode ServiceSplitTunnelingMode { get; set; }
        public SplitTunnelingApplicationProxy[] Apps { get; set; } = [];
        public string CurrentRunningClientApp { get; set; } = string.Empty;
    }
}
