/*
 * Converts between the stored application settings (ISettings) and the SettingsDto the rest of the
 * app works with: enums become stored strings, lists become JSON, semicolon-joined text or
 * StringCollections, and secrets go through machine-scoped encryption. Load and Save both lock one
 * shared object. Load runs the one-time first-run migration before mapping the settings into a
 * fresh DTO. Save maps the DTO back, then writes the settings and a backup copy. If Load hits a
 * ConfigurationErrorsException, it restores the backup of the failing file, calls the restart
 * callback and rethrows; if Save throws, it logs the error and restarts.
 */
using AutoMapper;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Map;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Vpn;
using LorbeRel.Infrastructure.Windows.Settings.Migrations;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;
using Liberation.OS.Crypto;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security;
using System.Runtime.InteropServices;
using System.Collections.Specialized;
using System.Text;
using System.Security.Cryptography;

namespace LorbeRel.Infrastructure.Windows.Settings
{
    public sealed class NetApplicationSettingsRepository : ISettingsRepository
    {
        /// <summary>
        /// P/Invoke used to wipe the unmanaged UTF-8 copy of a secret in
        /// EncryptDataFromSecureStringImplement before that buffer is freed.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory")]
        private static extern void RtlZeroMemory(IntPtr dst, int length);

        private readonly IMapper _mapper;
        private readonly ISettings _settings;
        private readonly IMigrationHelper _migrationHelper;
        private readonly IAffiliatesRepository _affiliatesRepository;
        private readonly ISettingsBackupManager _settingsBackupManager;
        /// <summary>
        /// Callback supplied by the caller; invoked when saving fails or the config file is
        /// unreadable.
        /// </summary>
        public Action RestartApp { get; }

        private static readonly ILog _log = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Serializes Load, Save and the first-run migration, so mapping into and out of the single
        /// shared _settings instance never interleaves. CustomMigrationSteps calls Save while Load
        /// holds this lock; that works because Monitor locks are reentrant on the same thread.
        /// </summary>
        private readonly object _saveLock = new object();

        public NetApplicationSettingsRepository(IMapper mapper,
                                                ISettings settings,
                                                IMigrationHelper migrationHelper,
                                                IAffiliatesRepository affiliatesRepository,
                                                ISettingsBackupManager settingsBackupManager,
                                                Action restartApp)
        {
            _mapper = mapper;
            _settings = settings;
            _migrationHelper = migrationHelper;
            _affiliatesRepository = affiliatesRepository;
            _settingsBackupManager = settingsBackupManager;
            RestartApp = restartApp;
        }

        /// <summary>
        /// Copies the DTO into the stored settings and writes them to disk; nothing is returned or
        /// rethrown on failure.
        /// </summary>
        public void Save(SettingsDto settingsDto)
        {
            lock (_saveLock)
            {
                try
                {
                    // The mapping must come first, because the disk write persists whatever
                    // _settings holds at that moment.
                    MapSettingsFromDto(_settings, settingsDto, _mapper);
                    SafeSaveSettingsToDisk(_settings);
                }
                catch (Exception e)
                {
                    _log.ErrorException("Exception: ", e);
                    // Any exception lands here and triggers the restart callback, including a
                    // NotSupportedException from an unknown protocol or technology during mapping.
                    RestartApp();
                }
            }
        }

        /// <summary>
        /// Returns a new DTO built from the stored settings, running first-run work beforehand when
        /// the flag is set.
        /// </summary>
        public SettingsDto Load()
        {
            lock (_saveLock)
            {
                try
                {
                    if (_settings.AppFirstRun)
                    {
                        AppFirstRun();
                    }

                    var settingsDto = new SettingsDto();
                    LoadSettingsDto(_settings, settingsDto, _mapper);
                    return settingsDto;
                }
                catch (ConfigurationErrorsException ex)
                {
                    // The failing file's path comes from the exception or from its inner
                    // exception; see GetSettingFile.
                    var filepath = GetSettingFile(ex);
                    _settingsBackupManager.Restore(filepath);
                    // The restart is requested before logging and rethrowing, so the caller still
                    // sees the failure. Exception types other than ConfigurationErrorsException
                    // propagate without a restore.
                    RestartApp();
                    _log.ErrorException("Restarting app to restore default settings file", ex);
                    throw;
                }
                
            }
        }

        /// <summary>
        /// Order matters: flags, config copy, Upgrade, affiliate default, save, custom migrations,
        /// then deletion of old configs. The old configs are removed only after the migrated values
        /// have been saved. Every exception is logged and swallowed, so Load carries on mapping
        /// whatever state was reached.
        /// </summary>
        private void AppFirstRun()
        {
            try
            {
                _settings.AppFirstRun = false;
                _settings.WasAppFirstRun = true;

                // Migrate config files to strong name directory
                ConfigFilesMigrationToStrongName.CopyConfigsToStrongNameDirectory();

                Migrate(_settings);

                // When the affiliate enables WifiSec and it has not been introduced yet,
                // auto-connect defaults to "Fastest".
                if (_affiliatesRepository.IsWifiSecEnabled && !_settings.IsWifiSecIntroduced)
                {
                    _settings.SelectedAutoConnectType = "Fastest";
                }
                // Persisted before CustomMigrationSteps, which reloads a DTO from _settings and
                // saves it again.
                SafeSaveSettingsToDisk(_settings);

                CustomMigrationSteps();
                ConfigFilesMigrationToStrongName.RemoveOlderVersionConfigs();
            }
            catch (Exception e)
            {
                _log.ErrorException("Exception", e);
            }
        }

        /// <summary>
        /// Prefers the exception's own Filename, then the Filename of an inner
        /// ConfigurationErrorsException, and otherwise returns null. Example: an outer exception
        /// with an empty Filename wrapping one that names user.config yields that path.
        /// </summary>
        private static string GetSettingFile(ConfigurationErrorsException ex)
        {
            if (!string.IsNullOrEmpty(ex.Filename))
            {
                return ex.Filename;
            }

            if (ex.InnerException is ConfigurationErrorsException configurationErrorException)
            {
                return configurationErrorException.Filename;
            }

            return null;
        }

        /// <summary>
        /// A null older version means there is nothing to migrate. With 6.26, both migrations run;
        /// with 6.30, only the localization one; with 6.32 or later, neither runs, but the DTO is
        /// still saved.
        /// </summary>
        private void CustomMigrationSteps()
        {
            var olderVersion = _migrationHelper.GetOlderConfigVersion();
            if (olderVersion == null)
            {
                return;
            }

            try
            {
                var settingsDto = new SettingsDto();
                LoadSettingsDto(_settings, settingsDto, _mapper);
                if (olderVersion < new Version(6, 27))
                {
                    NlMigrationV1.Migrate(_settings, settingsDto);
                }

                if (olderVersion < new Version(6, 32))
                {
                    LocalizationMigration.Migrate(_settings, settingsDto);
                }

                // Goes through Save's own try/catch, so a write failure here restarts the app
                // rather than reaching the catch below, which covers loading and migrating only.
                Save(settingsDto);
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to apply migration.", e);
            }
        }

        /// <summary>
        /// Upgrade pulls values over from the previous version's config. The three listed exception
        /// types are ignored, so a failed upgrade simply leaves the current values in place.
        /// </summary>
        private static void Migrate(ISettings settings)
        {
            try
            {
                //https://stackoverflow.com/a/886728/2383009
                //user.config has protected settings
                //which can't be Set in case of update, it will throw InvalidOperationException
                //so we just Upgrade, it will still copy over old settings from previous version, if any
                settings.Upgrade();
            }
            catch (Win32Exception)
            {
            }
            catch (IOException)
            {
            }
            catch (ConfigurationException)
            {
            }

            //https://softwareengineering.stackexchange.com/a/71052
            if (string.IsNullOrEmpty(settings.DeviceID))
            {
                // Generated only when the ID is empty, so once saved it stays the same across
                // later upgrades.
                settings.DeviceID = Guid.NewGuid().ToString();
            }

            // Cleared again after Upgrade so the flag stays false whatever values the upgrade
            // copied in.
            settings.AppFirstRun = false;
        }

        /// <summary>
        /// AutoMapper copies the matching properties first, and the lines after it overwrite each
        /// property that needs conversion. Unknown protocol or technology strings throw
        /// NotSupportedException, which escapes Load.
        /// </summary>
        private static void LoadSettingsDto(ISettings settings, SettingsDto settingsDto, IMapper mapper)
        {
            // Case-insensitive match against the same strings MapSettingsFromDto writes, e.g.
            // "TCP" reads as Tcp; any other string throws.
            VpnProtocol GetVpnProtocol()
            {
                if (settings.OvpnProtocol.EqualsIgnoringCase("udp"))
                {
                    return VpnProtocol.Udp;
                }
                if (settings.OvpnProtocol.EqualsIgnoringCase("tcp"))
                {
                    return VpnProtocol.Tcp;
                }
                if (settings.OvpnProtocol.EqualsIgnoringCase("xortcp"))
                {
                    return VpnProtocol.XorTcp;
                }
                if (settings.OvpnProtocol.EqualsIgnoringCase("xorudp"))
                {
                    return VpnProtocol.XorUdp;
                }
                if (settings.OvpnProtocol.EqualsIgnoringCase("valsaliaudp"))
                {
                    return VpnProtocol.ValsaLiaUdp;
                }

                throw new NotSupportedException(string.Format(Exceptions.VpnProtocolIsNotSupported, settings.OvpnProtocol));
            }

            // Matches against each enum value's description, the same text GetVpnTechnology in
            // MapSettingsFromDto stores.
            VpnTechnology GetVpnTechnology()
            {
                if (settings.VpnTechnology.EqualsIgnoringCase(VpnTechnology.OpenVpn.GetDescription()))
                {
                    return VpnTechnology.OpenVpn;
                }
                if (settings.VpnTechnology.EqualsIgnoringCase(VpnTechnology.ValsaLia.GetDescription()))
                {
                    return VpnTechnology.ValsaLia;
                }

                throw new NotSupportedException(string.Format(Exceptions.VpnTechnologyIsNotSupported,
                                                              settings.VpnTechnology));
            }

            IReadOnlyList<string> GetDnsServers()
            {
                if (string.IsNullOrEmpty(settings.DnsHosts))
                {
                    return new List<string>();
                }
                return settings.DnsHosts.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                               .Select(h => h.Trim())
                               .Where(h => h.IsValidIPV4Address())
                               .ToList();
            }

            // An empty string gives null, and malformed JSON is logged and also gives null, so a
            // bad stored position never makes Load fail.
            PointDouble? DeserializeSavedMapPosition(string serializedSavedMapPosition)
            {
                _log.Info($"Serialized map position: {serializedSavedMapPosition}");
                try
                {
                    if (!string.IsNullOrEmpty(serializedSavedMapPosition))
                    {
                        var mapPoint = JsonConvert.DeserializeObject<PointDouble>(serializedSavedMapPosition);

                        _log.Info($"Deserialized map position values: X: {mapPoint.X} Y: {mapPoint.Y}");

                        return mapPoint;
                    }

                    return null;
                }
                catch (Exception e)
                {
                    _log.ErrorException("Failed to deserialize map position", e);
                    return null;
                }
            }

            // Empty input or a JsonException gives an empty list, so corrupted app lists degrade
            // to "no apps" instead of failing Load.
            List<AppInfo> DeserializeApps(string serializedApps)
            {
                var appsToReturn = new List<AppInfo>();
                if (string.IsNullOrEmpty(serializedApps))
                {
                    return appsToReturn;
                }

                try
                {
                    var deserializedApps = JsonConvert.DeserializeObject<List<AppInfo>>(serializedApps);
                    return deserializedApps;
                }
                catch (JsonException)
                {
                    return appsToReturn;
                }
            }

            // Same pattern as DeserializeApps: empty or unparsable text gives an empty list.
            List<StoredRecent> DeserializeRecentServers(string serializedRecentServers)
            {
                var recentsToReturn = new List<StoredRecent>();
                if (string.IsNullOrEmpty(serializedRecentServers))
                {
                    return recentsToReturn;
                }

                try
                {
                    var deserializedRecentServers = JsonConvert.DeserializeObject<List<StoredRecent>>(serializedRecentServers);
                    return deserializedRecentServers;
                }
                catch (JsonException)
                {
                    return recentsToReturn;
                }
            }

            // Runs first so that the explicit conversions below win over anything AutoMapper
            // copied for the same properties.
            mapper.Map(settings, settingsDto);
            settingsDto.VpnProtocol = GetVpnProtocol();
            settingsDto.VpnTechnology = GetVpnTechnology();
            settingsDto.CustomDnsHosts = GetDnsServers();
            settingsDto.KillSwitchApps = DeserializeApps(settings.KillSwitchApps);
            // A missing stored collection becomes an empty array rather than null.
            settingsDto.FavoriteServerIds = (settings.FavoriteServersIds ?? new int[0]).ToArray();
            settingsDto.CyberSecHosts = (settings.CyberSecHosts ?? new StringCollection()).Cast<string>().ToArray();
            // Decrypt turns undecryptable data into an empty string, while null or empty stored
            // text passes through unchanged.
            settingsDto.RenewalToken = Decrypt(settings.RenewalToken);
            settingsDto.RecentServers = DeserializeRecentServers(settings.RecentServers);
            settingsDto.PeriodicTasksTimes = settings.PeriodicTasksTimes ?? new PeriodicTasksTimesCollection();
            settingsDto.UniqueUserAppId = Decrypt(settings.UniqueUserAppId);
            settingsDto.TrustedWifiNetworks = (settings.TrustedWifiNetworks ?? new StringCollection()).Cast<string>().ToList();
            // Looked up by value name; the save side stores it with ToString.
            settingsDto.SplitTunnelingMode = settings.SplitTunnelingMode.GetEnumValueByValueName<SplitTunnelingMode>();
            settingsDto.SplitTunnelingApps = DeserializeApps(settings.SplitTunnelingApps);
            settingsDto.LastFocusedMapItemPosition = DeserializeSavedMapPosition(settings.LastFocusedMapItemPosition);
            settingsDto.BreachScannerEnabled = settings.BreachScannerEnabled;
        }

        /// <summary>
        /// Inverse of LoadSettingsDto: AutoMapper first, then explicit conversions into the stored
        /// string and collection formats.
        /// </summary>
        private static void MapSettingsFromDto(ISettings settings, SettingsDto settingsDto, IMapper mapper)
        {
            string GetVpnProtocol(VpnProtocol protocol)
            {
                switch (protocol)
                {
                    // None (no protocol chosen) is stored as "udp", so it reads back as UDP.
                    case VpnProtocol.None:
                        return "udp";
                    case VpnProtocol.Udp:
                        return "udp";
                    case VpnProtocol.Tcp:
                        return "tcp";
                    case VpnProtocol.XorTcp:
                        return "xortcp";
                    case VpnProtocol.XorUdp:
                        return "xorudp";
                    case VpnProtocol.ValsaLiaUdp:
                        return "valsaliaudp";
                    default:
                        // An unhandled enum value throws; Save catches it and restarts the app.
                        throw new NotSupportedException();
                }
            }

            string GetVpnTechnology(VpnTechnology technology)
            {
                switch (technology)
                {
                    case VpnTechnology.OpenVpn:
                        return VpnTechnology.OpenVpn.GetDescription();
                    case VpnTechnology.ValsaLia:
                        return VpnTechnology.ValsaLia.GetDescription();
                    default:
                        throw new NotSupportedException();
                }
            }

            // A null list is stored as an empty string, which DeserializeApps reads back as an
            // empty list.
            string SerializeApps(IList<AppInfo> apps) =>
                apps == null ? string.Empty : JsonConvert.SerializeObject(apps);

            // A null position is stored as an empty string, which DeserializeSavedMapPosition
            // reads back as null; serialization errors also fall back to an empty string.
            string SerializeSavedMapPosition(PointDouble? lastFocusedMapItemPosition)
            {
                try
                {
                    var savedMapPosition = lastFocusedMapItemPosition == null
                        ? string.Empty
                        : JsonConvert.SerializeObject(lastFocusedMapItemPosition);

                    _log.Info($"Serialized map position: {savedMapPosition}");

                    return savedMapPosition;
                }
                catch (Exception e)
                {
                    _log.ErrorException("Failed to serialize map position", e);
                    return string.Empty;
                }
            }

            string SerializeRecentServers(IList<StoredRecent> recents) =>
                recents == null ? string.Empty : JsonConvert.SerializeObject(recents);

            // Joins only the entries that pass IsValidIPV4Address with ';', the separator
            // GetDnsServers splits on. Entries are not trimmed here.
            string SerializeDnsServers(IEnumerable<string> dnsServers) =>
                string.Join(";", dnsServers.Where(s => s.IsValidIPV4Address()));

            mapper.Map(settingsDto, settings);
            settings.OvpnProtocol = GetVpnProtocol(settingsDto.VpnProtocol);
            settings.VpnTechnology = GetVpnTechnology(settingsDto.VpnTechnology);
            settings.DnsHosts = SerializeDnsServers(settingsDto.CustomDnsHosts);
            settings.KillSwitchApps = SerializeApps(settingsDto.KillSwitchApps);
            // Stored as a fresh array built from the DTO's sequence.
            settings.FavoriteServersIds = settingsDto.FavoriteServerIds.ToArray();
            settings.CyberSecHosts = ToStringCollection(settingsDto.CyberSecHosts.ToList());
            // Encrypt stores a null token as an empty string, and an encryption failure also as an
            // empty string.
            settings.RenewalToken = Encrypt(settingsDto.RenewalToken);
            settings.RecentServers = SerializeRecentServers(settingsDto.RecentServers);
            settings.UniqueUserAppId = Encrypt(settingsDto.UniqueUserAppId);
            settings.TrustedWifiNetworks = ToStringCollection(settingsDto.TrustedWifiNetworks);
            settings.SplitTunnelingMode = settingsDto.SplitTunnelingMode.ToString();
            settings.SplitTunnelingApps = SerializeApps(settingsDto.SplitTunnelingApps);
            settings.LastFocusedMapItemPosition = SerializeSavedMapPosition(settingsDto.LastFocusedMapItemPosition);
            // Assigned directly, with no conversion, unlike most other properties.
            settings.PeriodicTasksTimes = settingsDto.PeriodicTasksTimes;
            settings.BreachScannerEnabled = settingsDto.BreachScannerEnabled;
        }

        /// <summary>
        /// The backup is taken only after settings.Save returns, so it copies the file just
        /// written. The four listed exception types are logged and swallowed; any other type
        /// propagates to Save, which restarts the app.
        /// </summary>
        private void SafeSaveSettingsToDisk(ISettings settings)
        {
            try
            {
                settings.Save();
                _settingsBackupManager.Save();
            }
            catch (IOException ex)
            {
                _log.ErrorException("Failed to save user.config", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                _log.ErrorException("Failed to save user.config", ex);
            }
            catch (ArgumentException ex)
            {
                _log.ErrorException("Failed to save user.config", ex);
            }
            catch (ConfigurationErrorsException ex)
            {
                _log.ErrorException("Failed to save user.config", ex);
            }
        }

        /// <summary>
        /// Base64-decodes and decrypts the bytes, decodes them as UTF-8, then moves each char into
        /// the SecureString while zeroing it in the char array. The byte buffer is zeroed too.
        /// Empty input returns an empty, still-writable SecureString; non-empty input returns a
        /// read-only one.
        /// </summary>
        private static SecureString DecryptToSecureStringImplement(string encryptedValue)
        {
            var secureString = new SecureString();
            if (string.IsNullOrEmpty(encryptedValue))
            {
                return secureString;
            }

            var bytesDecrypted = MachineProtectedData.Decrypt(Convert.FromBase64String(encryptedValue));
            var charsDecrypted = Encoding.UTF8.GetChars(bytesDecrypted);
            for (int i = 0; i < charsDecrypted.Length; i++)
            {
                secureString.AppendChar(charsDecrypted[i]);
                charsDecrypted[i] = '\0';
            }

            for (int i = 0; i < bytesDecrypted.Length; i++)
            {
                bytesDecrypted[i] = 0;
            }

            secureString.MakeReadOnly();

            return secureString;
        }

        /// <summary>
        /// Copies the secret into a BSTR, encodes it as UTF-8 into an unmanaged buffer and
        /// zero-frees the BSTR right away. It then copies the bytes into a pinned managed array,
        /// wipes and frees the unmanaged buffer, encrypts the array and returns Base64. The finally
        /// block zeroes and unpins the array whether or not encryption succeeds.
        /// </summary>
        private static string EncryptDataFromSecureStringImplement(SecureString secureString)
        {
            var unsecuredValueBstrPtr = Marshal.SecureStringToBSTR(secureString);
            // Worst-case UTF-8 size, so the buffer always fits. For example, a 10-char secret
            // reserves 33 bytes, while the actual length written can be smaller.
            var unsecuredValueUtf8MaxLength = Encoding.UTF8.GetMaxByteCount(secureString.Length);
            var unsecuredValueUtf8Ptr = Marshal.AllocHGlobal(unsecuredValueUtf8MaxLength);
            unsafe
            {
                var unsecuredValueCharPtr = (char*)unsecuredValueBstrPtr.ToPointer();
                var unsecuredValueBytePtr = (byte*)unsecuredValueUtf8Ptr.ToPointer();
                var unsecuredValueUtf8ActualLength = Encoding.UTF8.GetBytes(unsecuredValueCharPtr, secureString.Length, unsecuredValueBytePtr, unsecuredValueUtf8MaxLength);
                Marshal.ZeroFreeBSTR(unsecuredValueBstrPtr);
                var unsecuredBytes = new byte[unsecuredValueUtf8ActualLength];
                // Pinned so the garbage collector cannot move the array and leave unwiped copies
                // of the plaintext elsewhere in memory.
                var unsecuredHandle = GCHandle.Alloc(unsecuredBytes, GCHandleType.Pinned);
                {
                    Marshal.Copy(unsecuredValueUtf8Ptr, unsecuredBytes, 0, unsecuredValueUtf8ActualLength);
                    RtlZeroMemory(unsecuredValueUtf8Ptr, unsecuredValueUtf8ActualLength);
                    Marshal.FreeHGlobal(unsecuredValueUtf8Ptr);
                 
                    try
                    {
                        var encryptedBytes = MachineProtectedData.Encrypt(unsecuredBytes);
                        return Convert.ToBase64String(encryptedBytes);
                    }
                    finally
                    {
                        for (int i = 0; i < unsecuredBytes.Length; i++)
                        {
                            unsecuredBytes[i] = 0;
                        }
                        unsecuredHandle.Free();
                    }
                }
            }
        }

        /// <summary>
        /// Wraps DecryptToSecureStringImplement: empty input, invalid Base64 and decryption
        /// failures all yield an empty SecureString.
        /// </summary>
        private static SecureString DecryptToSecureString(string encryptedValue)
        {
            if (string.IsNullOrEmpty(encryptedValue))
            {
                return new SecureString();
            }

            try
            {
                return DecryptToSecureStringImplement(encryptedValue);
            }
            catch (FormatException)
            {
                return new SecureString();
            }
            catch (CryptographicException)
            {
                return new SecureString();
            }
        }

        /// <summary>
        /// Null or empty input is returned as is (null stays null). Invalid Base64 or failed
        /// decryption yields an empty string.
        /// </summary>
        private static string Decrypt(string encryptedValue)
        {
            if (string.IsNullOrEmpty(encryptedValue))
            {
                return encryptedValue;
            }

            try
            {
                return MachineProtectedData.Decrypt(encryptedValue);
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A null or zero-length SecureString, invalid Base64 or a cryptographic failure all yield
        /// an empty string.
        /// </summary>
        private static string EncryptFromSecureString(SecureString value)
        {
            if (value == null || value.Length == 0)
            {
                return string.Empty;
            }

            try
            {
                return EncryptDataFromSecureStringImplement(value);
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Null becomes an empty string without encrypting, while an empty string is passed to
        /// Encrypt. Failures yield an empty string.
        /// </summary>
        private static string Encrypt(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            try
            {
                return MachineProtectedData.Encrypt(value);
            }
            catch (FormatException)
            {
                return "";
            }
            catch (CryptographicException)
            {
                return "";
            }
        }

        /// <summary>
        /// String lists are added as they are; any other element type goes through ToString, e.g.
        /// ints 1 and 2 become "1" and "2".
        /// </summary>
        internal static StringCollection ToStringCollection<T>(IList<T> values)
        {
            var collection = new StringCollection();
            if (values is IList<string> strings)
            {
                collection.AddRange(strings.ToArray());
            }
            else
            {
                collection.AddRange(values.Select(v => v.ToString()).ToArray());
            }

            return collection;
        }
    }
}
