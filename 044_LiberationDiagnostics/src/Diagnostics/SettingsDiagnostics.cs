/*
 * Reads the application's user.config for the running version and reports an allowlisted set of
 * settings as 'name = value' lines. GetConfigPath finds the file under the base path. GetSettings
 * parses it as XML, turning a literal True or False into Enabled or Disabled. A missing folder,
 * version folder or file produces no lines, and settings outside the allowlist are never reported.
 */
using Liberation.Diagnostics.Logging;
using Liberation.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Liberation.Configuration;

namespace Liberation.Diagnostics.Diagnostics
{
    public class SettingsDiagnostics : IDiagnostics
    {
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        private readonly string _basePath;

        public SettingsDiagnostics(string basePath)
        {
            // A null, empty or whitespace base path falls back to the local application data
            // folder.
            _basePath = basePath.IsNullOrWhiteSpace()
                ? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                : basePath;
        }

        public async Task<IEnumerable<string>> Output()
        {
            return GetSettings();
        }

        private IEnumerable<string> GetSettings()
        {
            var configPath = GetConfigPath();
            // GetConfigPath returns an empty path when no config was found, which ends the
            // sequence with no lines.
            if (!configPath.IsNullOrEmpty())
            {
                if (!File.Exists(configPath))
                {
                    yield break;
                }

                // XDocument.Load throws on unreadable or malformed XML. Because this is an
                // iterator, the exception surfaces when the caller enumerates, not when Output is
                // awaited.
                var document = XDocument.Load(configPath);
                foreach (var setting in document.Descendants("setting"))
                {
                    // The first attribute of each setting element is taken as its name, whatever
                    // that attribute is called. Names not listed below are skipped silently.
                    switch (setting.FirstAttribute.Value)
                    {
                        case "OvpnProtocol":
                        case "StartOnStartup":
                        case "KillSwitch":
                        case "InternetKillSwitch":
                        case "LocalNetworkBlock":
                        case "CyberSec":
                        case "AutoConnect":
                        case "SelectedAutoConnectTypes":
                        case "StartMinimized":
                        case "UseRecommendedProtocol":
                        case "IsSplitTunnelingEnabled":
                        case "SplitTunnelingMode":
                        case "FileProtectionEnabled":
                        case "ThreatProtectionIntroShowed":
                        case "ThreatProtectionEnabled":
                        case "FilesDeepScanEnabled":
                        case "UserProxyEnabled":
                        case "UserProxyValue":
                        case "UpdateChannel":
                        case "IsMeshnetEnabled":
                        case "MeshnetOnboardingCompleted":
                        case "AutoConnectMode":
                        case "AutoConnectPrimarySelection":
                        case "AutoConnectSecondarySelection":
                        case "AutoConnectTarget":
                        case "AutoConnectFastest":
                        case "AutoConnectQuery":
                        case "ConnectionProtocol":
                        case "RecentServers":
                        case "IsMeshnetTurnOffByConnection":
                            // Value is the element's concatenated text. A setting whose first
                            // attribute is KillSwitch and whose child value element holds True
                            // gives 'KillSwitch = Enabled'. The comparison is case-sensitive, so
                            // 'true' is printed as it stands.
                            if (setting.Value == "True")
                            {
                                yield return $"{setting.FirstAttribute.Value} = Enabled";
                            }
                            else if (setting.Value == "False")
                            {
                                yield return $"{setting.FirstAttribute.Value} = Disabled";
                            }
                            else
                            {
                                yield return $"{setting.FirstAttribute.Value} = {setting.Value}";
                            }
                         
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Looks under LorbeRel for the per-exe folders, then for the one holding a subfolder
        /// named after the running version. The first match wins.
        /// </summary>
        private string GetConfigPath()
        {
            // A missing LorbeRel folder means no config was found.
            var root = Path.Combine(_basePath, "LorbeRel");
            if (!Directory.Exists(root))
            {
                return string.Empty;
            }

            // Only subfolders whose full path contains 'LorbeRel.exe_' are considered, in the
            // order GetDirectories returns them.
            var company = Directory.GetDirectories(root).Where(f => f.Contains("LorbeRel.exe_")).ToList();
            var version = SandboxAssembliesCache.EntryAssemblyVersion();
            foreach (var path in company)
            {
                // The version string must match the folder name exactly, so a config saved under a
                // different version is not found.
                if (Directory.Exists(Path.Combine(path, version)))
                {
                    return Path.Combine(path, version, "user.config");
                }
            }

            // Only this not-found case is logged; a missing root returns without logging.
            _logger.Info("Unable to locate user config");
            return string.Empty;
        }
    }
}
