/*
 * Converts plain settings values into the proxy objects sent to the service. Both methods copy
 * their inputs into new arrays and do no validation.
 */
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.ServiceProxy.Settings;
using LorbeRel.ServiceProxy.SplitTunneling;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Settings
{
    // ReSharper disable once UnusedType.Global
    public sealed class SettingsProxyContractsMapper
    {
        /// <summary>
        /// whiteListedApps must not be null, since LINQ ToArray throws ArgumentNullException on a
        /// null source.
        /// </summary>
        public InternetKillSwitchSettingsProxy Map(bool enable, IList<string> whiteListedApps)
        {
            return new InternetKillSwitchSettingsProxy()
            {
                Enabled = enable,
                WhitelistApps = whiteListedApps.ToArray()
            };
        }
        
        /// <summary>
        /// Each AppInfo becomes one SplitTunnelingApplicationProxy, with its path, names, startup
        /// arguments, icon path and type copied field by field. CurrentRunningClientApp is passed
        /// through unchanged. The incoming SplitTunnelingMode is cast straight to
        /// ServiceSplitTunnelingMode, so the two enums are assumed to share underlying values.
        /// </summary>
        public SplitTunnelingSettingsProxy MapSplitTunnelingSettings(
            SplitTunnelingMode splitTunnelingMode,
            bool splitTunnelingEnabled,
            IEnumerable<AppInfo> splitTunnelingApps,
            string currentRunningClientApp,
            bool isMigrated)
        {
            // The mode is passed through when split tunneling is on or the settings are migrated.
            // Otherwise the service gets Off, so a disabled, unmigrated mode is never
            // applied.
            return new SplitTunnelingSettingsProxy()
            {
                SplitTunnelingEnabled = splitTunnelingEnabled,
                ServiceSplitTunnelingMode = splitTunnelingEnabled || isMigrated ?
                    (LorbeRel.Core.SplitTunneling.ServiceSplitTunnelingMode)splitTunnelingMode :
                    LorbeRel.Core.SplitTunneling.ServiceSplitTunnelingMode.Off,
                Apps = splitTunnelingApps
                    .Select(s => new SplitTunnelingApplicationProxy(s.Path, s.Name, s.DisplayName, s.StartupArgs, s.IconPath, s.AppType))
                    .ToArray(),
                CurrentRunningClientApp = currentRunningClientApp
            };
        }
    }
}
