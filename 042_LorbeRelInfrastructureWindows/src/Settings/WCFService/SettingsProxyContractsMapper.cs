/*
 * Builds the proxy contract objects sent to the service from client kill switch and split
 * tunneling settings. Each method copies its list input into a new array.
 */
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.ServiceProxy.Settings;
using LorbeRel.ServiceProxy.SplitTunneling;

namespace LorbeRel.Infrastructure.Windows.Settings.WCFService
{
    public sealed class SettingsProxyContractsMapper
    {
        public InternetKillSwitchSettingsProxy Map(
            bool enable,
            IList<string> whiteListedApps)
        {
            // A null whiteListedApps throws when ToArray runs.
            return new InternetKillSwitchSettingsProxy
            {
                Enabled = enable,
                WhitelistApps = whiteListedApps.ToArray()
            };
        }

        public KillSwitchSettingsProxy Map(bool enable, IList<AppInfo> apps)
        {
            return new KillSwitchSettingsProxy
            {
                Enabled = enable,
                Applications = apps
                    .Select(a => new KillSwitchApplicationProxy(a.Name, a.Path, a.AppType, a.StartupArgs))
                    .ToArray()
            };
        }

        public SplitTunnelingSettingsProxy MapSplitTunnelingSettings(
            SplitTunnelingMode splitTunnelingMode,
            bool splitTunnelingEnabled,
            IEnumerable<AppInfo> splitTunnelingApps,
            string currentRunningClientApp)
        {
            // When split tunnelling is off, the mode is forced to the enum default whatever was
            // passed. When it is on, the mode is cast by its numeric value, so both enums need
            // matching values.
            return new SplitTunnelingSettingsProxy
            {
                SplitTunnelingEnabled = splitTunnelingEnabled,
                ServiceSplitTunnelingMode = splitTunnelingEnabled
                    ? (ServiceSplitTunnelingMode)splitTunnelingMode
                    : default(ServiceSplitTunnelingMode),
                Apps = splitTunnelingApps
                    .Select(s => new SplitTunnelingApplicationProxy(s.Path, s.Name, s.DisplayName, s.StartupArgs, s.IconPath, s.AppType))
                    .ToArray(),
                CurrentRunningClientApp = currentRunningClientApp
            };
        }
    }
}
