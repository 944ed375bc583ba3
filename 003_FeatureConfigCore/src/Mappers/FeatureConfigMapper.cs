/*
 * Turns feature configuration JSON into the FeatureConfigs model. MapFeatureConfig validates the
 * text, deserializes it with Json.NET into DTOs, then maps them top-down, config by config and
 * setting by setting. Comma-separated OS, architecture and channel lists become enum arrays, and
 * an app-version expression becomes a VersionComparator. MapConfigs and MapSettings are lazy
 * iterators, so mapping runs, and any exception surfaces, only when ToArray enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FeatureConfig.Core.Enums;
using FeatureConfig.Core.Helpers;
using FeatureConfig.Core.Model;
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;
using Newtonsoft.Json;

namespace FeatureConfig.Core.Mappers
{
    public static class FeatureConfigMapper
    {
        public static FeatureConfigs MapFeatureConfig(string featureConfigJson)
        {
            // Called before deserializing, so any exception it raises stops mapping before DTOs
            // are built.
            FeatureConfigValidator.ValidateJsonMainParts(featureConfigJson);

            var featureConfigDto = JsonConvert.DeserializeObject<FeatureConfigDto>(featureConfigJson);
            return GetFeatureConfig(featureConfigDto);
        }

        internal static FeatureConfigs GetFeatureConfig(FeatureConfigDto featureConfigDto)
        {
            return new FeatureConfigs
            {
                Version = featureConfigDto.Version,
                Configs = MapConfigs(featureConfigDto.Configs).ToArray()
            };
        }

        internal static IEnumerable<Config> MapConfigs(ConfigDto[] configsDto)
        {
            foreach (var configDto in configsDto)
            {
                var config = new Config
                {
                    Feature = configDto.Feature,
                    Type = configDto.Type,
                    Settings = MapSettings(configDto.Settings).ToArray()
                };
                yield return config;
            }
        }

        internal static IEnumerable<Setting> MapSettings(SettingDto[] settingsDto)
        {
            foreach (var settingDto in settingsDto)
            {
                var setting = new Setting
                {
                    Value = settingDto.Value,
                    Weight = settingDto.Weight,
                    Os = Map<PlatformVersion>(settingDto.Os).Where(l=>l != PlatformVersion.NotSupported).ToArray(),
                    Architecture = Map<ArchitectureType>(settingDto.Architecture).Where(l=>l != ArchitectureType.NotSupported).ToArray(),
                    Channel = Map<ChannelType>(settingDto.Channel).Where(l=>l != ChannelType.NotSupported).ToArray(),
                    AppVersion = MapAppVersion(settingDto.AppVersion),
                    Additional = settingDto.Additional
                };
                yield return setting;
            }
        }

        internal static IEnumerable<T> Map<T>(string itemDto)
        {
            // Null or empty text yields an empty sequence rather than failing.
            if(string.IsNullOrEmpty(itemDto)) yield break;
            
            // Items are trimmed, so "x86, x64" matches both descriptions despite the space.
            foreach (var item in itemDto.Split(',').Select(l => l.Trim()).ToArray())
            {
                var enumValue = item.GetEnumValueByDescription<T>();
                // Unmatched text comes back as default(T) rather than null, so removing
                // unsupported values is left to the Where filters in MapSettings.
                if (enumValue != null)
                {
                    yield return enumValue;
                }
            }
        }

        internal static VersionComparator MapAppVersion(string appVersionDto)
        {
            // A missing app version means the setting has no version requirement.
            if (string.IsNullOrEmpty(appVersionDto))
                return VersionComparator.NotRequired();
            
            // A bare version with no operator is compared for equality.
            var comparator = Comparator.Equal;
            var version = "";
            
            // The capturing groups make Regex.Split keep the operator, so ">=1.2.3" gives ["",
            // ">=", "1.2.3"] while "1.2.3" gives a single element. ">=" and "<=" are listed before
            // ">" and "<" so the two-character operator is matched whole.
            var left = Regex.Split(appVersionDto, "(>=)|(<=)|(>)|(<)");
            if (left.Length == 1)
            {
                version = left[0];
            }            
            // Any other split length, for example from two operators, leaves version empty, so the
            // parse below fails and the exception is thrown. Text before the operator is ignored.
            if (left.Length == 3)
            {
                switch (left[1])
                {
                    case ">":
                        comparator = Comparator.GreaterThan;
                        break;
                    case "<":
                        comparator = Comparator.LessThan;
                        break;
                    case ">=":
                        comparator = Comparator.GreaterThanOrEqual;
                        break;
                    case "<=":
                        comparator = Comparator.LessThanOrEqual;
                        break;
                }
                
                version = left[2];
            }

            // Version.TryParse needs two to four dot-separated numbers, so "2" alone, or the empty
            // remainder left by "1.2>", is rejected.
            if(Version.TryParse(version, out Version result))
                return new VersionComparator(comparator, result);
            
            throw new FeatureConfigException($"App version not recognized: {appVersionDto}");
        }
    }
}
