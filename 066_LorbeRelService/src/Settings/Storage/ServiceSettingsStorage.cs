/*
 * Stores the service settings in an XML configuration file named lorberel-service.config, which
 * sits in the directory given by the path provider and is read and written through
 * System.Configuration. Load and Save each reopen the file and fetch the custom section, adding it
 * if absent. They then copy values between that section and the ServiceSettings model through the
 * private Map helpers. Configuration and IO exceptions from either path are rethrown as
 * LorbeRelServiceException with the original as inner exception. Only the file map is kept between
 * calls.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Contracts.Exceptions;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Service.Settings.Storage.Configuration;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace LorbeRel.Service.Settings.Storage
{
    public class ServiceSettingsStorage : ISettingsStorage
    {
        /// <summary>
        /// Holds only the config file path; it is set once in the constructor and shared by every
        /// Load and Save.
        /// </summary>
        private readonly ExeConfigurationFileMap _configMap;

        /// <summary>
        /// The path is resolved here once, so later changes to what the provider returns do not
        /// affect this instance.
        /// </summary>
        public ServiceSettingsStorage(IDirectoryPathProvider pathProvider, ISettingsSave settingsSave)
        {
            _configMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = System.IO.Path.Combine(pathProvider.GetServiceVersionPath(), "lorberel-service.config")
            };
        }

        public ServiceSettings Load()
        {
            System.Configuration.Configuration configuration;
            ServiceConfigurationSection section;

            try
            {
                configuration = LoadOrCreateConfiguration();
                section = GetOrCreateServiceConfigurationSection(configuration);

                // On a section that was just created, every value comes from the section type's
                // own defaults. Each collection is copied into a new array, so the model holds no
                // configuration elements. For whitelisted apps, only Path survives the round trip
                // through AppInfo.
                return new ServiceSettings
                {
                    KillSwitch = new KillSwitchSettings { IsEnabled = section.IsKillSwitchEnabled, Apps = Map(section.KillSwitchApps).ToArray() },
                    InternetKillSwitch = new InternetKillSwitchSettings { IsEnabled = section.IsInternetKillSwitchEnabled,
                        WhitelistedApps = Map(section.InternetKillSwitchWhitelistApps).Select(app => new WhitelistedApp(app.Path)).ToArray(), FullMode = section.InternetKillSwitchInFullMode },
                    SplitTunneling = new SplitTunnelingSettings { IsEnabled = section.SplitTunnelingEnabled,
                        Mode = section.ServiceSplitTunnelingMode, Apps = Map(section.SplitTunnelingApps).ToArray() },
                    IsLocalNetworkBlockEnabled = section.IsLocalNetworkBlockEnabled,
                    PeriodicTasksTimes = Map(section.PeriodicTasksTimesCollection).Select(time => new PeriodicTasksTime { Key = time.Key, Timestamp = time.Value }).ToArray(),
                    CanSendAnonymousData = section.CanSendAnonymousData,
                    UpdateChannel = section.UpdateChannel,
                    AllowIncomingConnections = section.AllowIncomingConnections
                };
            }
            catch (ConfigurationException ex)
            {
                // ConfigurationException also covers ConfigurationErrorsException, which is raised
                // when section properties are read from a malformed file.
                throw new LorbeRelServiceException(LorbeRel.Resources.Properties.Exceptions.ErrorLoadingSettings, ex);
            }
            catch (System.IO.IOException ex)
            {
                throw new LorbeRelServiceException(LorbeRel.Resources.Properties.Exceptions.ErrorLoadingSettings, ex);
            }
        }

        public void Save(ServiceSettings settings)
        {
            System.Configuration.Configuration configuration;
            ServiceConfigurationSection section;

            try
            {
                configuration = LoadOrCreateConfiguration();
                section = GetOrCreateServiceConfigurationSection(configuration);

                // Every stored field is overwritten, so Save replaces the whole section rather
                // than merging. Settings and its nested KillSwitch, InternetKillSwitch,
                // SplitTunneling and PeriodicTasksTimes must be non-null. A null one throws
                // NullReferenceException, which neither catch block wraps.
                section.IsKillSwitchEnabled = settings.KillSwitch.IsEnabled;
                section.InternetKillSwitchInFullMode = settings.InternetKillSwitch.FullMode;
                section.IsInternetKillSwitchEnabled = settings.InternetKillSwitch.IsEnabled;

                section.KillSwitchApps = MapKillSwitchApps(settings.KillSwitch.Apps.ToList());
                // Whitelisted apps are reduced to AppInfo with only Path set, so any other data on
                // them is not stored.
                section.InternetKillSwitchWhitelistApps = MapInternetKillSwitchWhitelistApps(settings.InternetKillSwitch.WhitelistedApps.Select(app => new AppInfo { Path = app.Path }).ToList());
                section.SplitTunnelingApps = MapSplitTunnelingApps(settings.SplitTunneling.Apps.ToList());
                section.ServiceSplitTunnelingMode = settings.SplitTunneling.Mode;
                section.SplitTunnelingEnabled = settings.SplitTunneling.IsEnabled;
                section.IsLocalNetworkBlockEnabled = settings.IsLocalNetworkBlockEnabled;
                // ToDictionary throws ArgumentException if two entries share a Key. That happens
                // before Save is called, so the file stays unchanged and the exception is not
                // wrapped.
                section.PeriodicTasksTimesCollection = Map(settings.PeriodicTasksTimes.ToDictionary(time => time.Key, time => time.Timestamp));
                section.CanSendAnonymousData = settings.CanSendAnonymousData;
                section.UpdateChannel = settings.UpdateChannel;

                section.AllowIncomingConnections = settings.AllowIncomingConnections;

                // When the section is locked, the changes made above are dropped without any error
                // and the file is left as it was.
                if (!section.ElementInformation.IsLocked)
                {
                    configuration.Save();
                }
            }
            catch (ConfigurationException ex)
            {
                throw new LorbeRelServiceException(LorbeRel.Resources.Properties.Exceptions.ErrorLoadingSettings, ex);
            }
            catch (System.IO.IOException ex)
            {
                throw new LorbeRelServiceException(LorbeRel.Resources.Properties.Exceptions.ErrorLoadingSettings, ex);
            }
        }

        /// <summary>
        /// A missing section, as in a new or emptied file, is added under the Consts key and then
        /// fetched again through GetSection. Callers therefore always receive the instance attached
        /// to this configuration.
        /// </summary>
        private ServiceConfigurationSection GetOrCreateServiceConfigurationSection(System.Configuration.Configuration configuration)
        {
            var section = GetSection(configuration);

            if (section == null)
            {
                configuration.Sections.Add(Consts.ServiceConfigurationSection_Settings,
                    new ServiceConfigurationSection());
                section = GetSection(configuration);
            }

            return section;
        }

        /// <summary>
        /// A file that fails to parse is deleted and opened again, which gives an empty
        /// configuration. Stored settings are lost, and the defaults apply on the next Load. If the
        /// second open also throws, or File.Delete throws an IOException, Load and Save wrap it.
        /// </summary>
        private System.Configuration.Configuration LoadOrCreateConfiguration()
        {
            try
            {
                return ConfigurationManager.OpenMappedExeConfiguration(_configMap, ConfigurationUserLevel.None);
            }
            catch (ConfigurationErrorsException)
            {
                System.IO.File.Delete(_configMap.ExeConfigFilename);
                return ConfigurationManager.OpenMappedExeConfiguration(_configMap, ConfigurationUserLevel.None);
            }
        }

        private ServiceConfigurationSection GetSection(System.Configuration.Configuration configuration)
        {
            return configuration.GetSection(Consts.ServiceConfigurationSection_Settings) as ServiceConfigurationSection;
        }

        /// <summary>
        /// The kill switch and split tunneling mappers copy the same four fields, Name, Path,
        /// AppType and StartupArgs, in both directions.
        /// </summary>
        private static List<AppInfo> Map(KillSwitchAppsCollection collection)
        {
            return collection.Select(el => new AppInfo
            {
                Name = el.Name,
                Path = el.Path,
                AppType = el.AppType,
                StartupArgs = el.StartupArgs
            }).ToList();
        }

        /// <summary>
        /// AddRange receives a lazy Select, so elements are created as the collection enumerates
        /// it.
        /// </summary>
        private static KillSwitchAppsCollection MapKillSwitchApps(List<AppInfo> list)
        {
            var collection = new KillSwitchAppsCollection();
            collection.AddRange(list.Select(el => new KillSwitchAppElement
            {
                Name = el.Name,
                Path = el.Path,
                AppType = el.AppType,
                StartupArgs = el.StartupArgs
            }));
            return collection;
        }

        /// <summary>
        /// Only Path is read back, so whitelisted apps always load with Name, AppType and
        /// StartupArgs unset.
        /// </summary>
        private static List<AppInfo> Map(InternetKillSwitchWhitelistAppsCollection collection)
        {
            return collection.Select(el => new AppInfo
            {
                Path = el.Path
            }).ToList();
        }

        private static InternetKillSwitchWhitelistAppsCollection MapInternetKillSwitchWhitelistApps(List<AppInfo> list)
        {
            var collection = new InternetKillSwitchWhitelistAppsCollection();
            collection.AddRange(list.Select(el => new InternetKillSwitchWhitelistAppElement
            {
                Path = el.Path
            }));
            return collection;
        }

        private static SplitTunnelingAppCollection MapSplitTunnelingApps(List<AppInfo> list)
        {
            var collection = new SplitTunnelingAppCollection();
            collection.AddRange(list.Select(el => new SplitTunnelingAppElement
            {
                Path = el.Path,
                AppType = el.AppType,
                Name = el.Name,
                StartupArgs = el.StartupArgs
            }));
            return collection;
        }

        private static List<AppInfo> Map(SplitTunnelingAppCollection collection)
        {
            return collection.Select(el => new AppInfo
            {
                Path = el.Path,
                AppType = el.AppType,
                Name = el.Name,
                StartupArgs = el.StartupArgs
            }).ToList();
        }

        /// <summary>
        /// Elements are added in the dictionary's enumeration order, so the order in the file is
        /// not guaranteed to match the order of settings.PeriodicTasksTimes.
        /// </summary>
        private static PeriodicTasksTimesCollection Map(IDictionary<Guid, DateTime> times)
        {
            var collection = new PeriodicTasksTimesCollection();
            collection.AddRange(times.Select(el => new PeriodicTasksTimeElement
            {
                Key = el.Key,
                TimeStamp = el.Value
            }));
            return collection;
        }

        /// <summary>
        /// Load turns this dictionary back into PeriodicTasksTime entries. An empty collection
        /// gives an empty dictionary and so an empty array.
        /// </summary>
        private static IDictionary<Guid, DateTime> Map(PeriodicTasksTimesCollection collection)
        {
            var dict = new Dictionary<Guid, DateTime>();
            foreach (var time in collection.Select(el => new KeyValuePair<Guid, DateTime>(el.Key, el.TimeStamp)))
            {
                // Add throws ArgumentException on a repeated Guid. Load does not catch it, so it
                // is not wrapped in LorbeRelServiceException.
                dict.Add(time.Key, time.Value);
            }

            return dict;
        }
    }
}
