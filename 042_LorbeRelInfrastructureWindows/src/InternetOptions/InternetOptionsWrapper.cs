/*
 * Reads and writes one user's WinINet proxy settings in that user's hive under HKEY_USERS,
 * selected by security id, and then notifies WinINet so running processes pick up the change.
 * SetProxy returns true once both registry writes finish, whatever InternetSetOption reports, and
 * returns false after logging any exception. GetProxyValue returns an empty ProxySettings when the
 * key is missing or the read throws, and it reports read failures to crash reporting.
 * IsNetworkAvailable only forwards to the .NET network check.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Windows.InternetOptions
{
    public class InternetOptionsWrapper : IInternetOptionsWrapper
    {
        private const string ProxyKeyLocation = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings";
        private const string ProxyEnableKey = "ProxyEnable";
        private const string ProxyServerKey = "ProxyServer";

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly ICrashReporting _crashReporting;

        public InternetOptionsWrapper(ICrashReporting crashReporting)
        {
            _crashReporting = crashReporting;
        }

        [DllImport("wininet.dll")]
        public static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer,
            int dwBufferLength);

        /// <summary>
        /// WinINet option codes passed as dwOption to InternetSetOption.
        /// </summary>
        private const int INTERNET_OPTION_SETTINGS_CHANGED = 39;
        private const int INTERNET_OPTION_REFRESH = 37;

        public bool SetProxy(string userSecurityId, string proxyHost, bool proxyEnabled)
        {
            try
            {
                _log.Info($"Writting to [{userSecurityId}] registry...");
                // For a security id S the opened path is
                // S\SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings. If that key does
                // not exist, OpenSubKey returns null and the next line throws, which the catch
                // turns into false.
                var internetSettingsKey = Registry.Users.OpenSubKey(
                    $@"{userSecurityId}\{ProxyKeyLocation}",
                    writable: true);

                // ProxyEnable is stored as an int, 1 or 0, which GetProxyValue reads back with an
                // int? cast.
                internetSettingsKey.SetValue(ProxyEnableKey, proxyEnabled ? 1 : 0);
                // Null is replaced by an empty string because RegistryKey.SetValue does not accept
                // a null value.
                internetSettingsKey.SetValue(ProxyServerKey, proxyHost ?? string.Empty);
                _log.Info($"Registry values: Proxy enabled [{proxyEnabled}], proxy server [{proxyHost}]");

                // The settings-changed notice comes first and the refresh second, both with a null
                // handle so they are not tied to one session. Their results are only logged and do
                // not affect the return value.
                bool settingsResult = InternetSetOption(IntPtr.Zero, INTERNET_OPTION_SETTINGS_CHANGED, IntPtr.Zero, 0);
                bool refreshResult = InternetSetOption(IntPtr.Zero, INTERNET_OPTION_REFRESH, IntPtr.Zero, 0);
                _log.Info($"Set Internet Option: settings changed [{settingsResult}], option refresh [{refreshResult}]");
                return true;
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to apply proxy settings", e);
                return false;
            }
        }

        public ProxySettings GetProxyValue(string userSecurityId)
        {
            try
            {
                var internetSettingsKey = Registry.Users.OpenSubKey(
                    $@"{userSecurityId}\{ProxyKeyLocation}",
                    writable: true);

                if (internetSettingsKey == null)
                {
                    return new ProxySettings();
                }

                // The as int? cast yields null when the value is missing or is not an integer, for
                // example a string "1", and the comparison below then reports the proxy as
                // disabled.
                var proxyEnabled = internetSettingsKey.GetValue(ProxyEnableKey) as int?;
                var proxyAddress = internetSettingsKey.GetValue(ProxyServerKey) as string;

                return new ProxySettings
                {
                    Enabled = proxyEnabled == 1,
                    Host = proxyAddress ?? string.Empty,
                    UserSecurityId = userSecurityId
                };
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to get proxy settings", e);
                // Only the read path sends a crash report; SetProxy just logs.
                _crashReporting?.SendException(e, true, true);
            }
            return new ProxySettings();
        }

        /// <summary>
        /// True when any network interface other than loopback and tunnel is up.
        /// </summary>
        public bool IsNetworkAvailable()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
