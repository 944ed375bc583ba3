/*
 * Checks per-setting values of each config: unique weights within a config, the comma-separated
 * Os, Architecture and Channel lists against fixed allow-lists, the AppVersion format, the Value
 * type against the config's Type, and the values of the Additional map. Os, Architecture and
 * Channel follow one pattern: a null field is accepted and an empty string is rejected. Otherwise
 * the items are split on commas, trimmed and lowercased, then checked for unknown and repeated
 * entries. Every failure throws FeatureConfigException.
 */
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace FeatureConfig.Core.Validators
{
    public class SettingValidator
    {
        /// <summary>
        /// All three allow-lists are lowercase because the inputs are lowercased before comparison;
        /// matching is otherwise exact, so "windows10" or "channel-2" is rejected.
        /// </summary>
        private readonly string[] _validArchitectures = new string[] { "x86", "x64" };
        private readonly string[] _supportedOs = new string[] { "win11", "win10", "win8.1", "win7", "macos10.10", "macos10.11", "macos10.12", "macos10.13", "macos10.14", "macos10.15", "macos11.0", "macos11.1", "macos11.2", "macos11.3", "macos11.4", "macos11.5", "macos11.6", "macos12.0" };
        private readonly string[] _distributionChannels = new string[] { "default", "channel-beta", "channel-1", "channel-4", "channel-5", "channel-10", "channel-23", "channel-25", "channel-33", "channel-50" };

        public void ValueMatchesType(ConfigDto configDto, SettingDto settingDto)
        {
            // Checks only the CLR type of Value; the int range check is done by
            // ConfigValuesValidator.SettingValueIsProvided.
            switch (configDto.Type)
            {
                case "int":
                    IsInt(settingDto.Value);
                    break;
                case "bool":
                    IsBool(settingDto.Value);
                    break;
                case "string":
                    IsString(settingDto.Value);
                    break;
                default:
                    throw new FeatureConfigException("Value type [" + configDto.Type + "] not supported");
            }
        }

        public void WeightsAreUnique(ConfigDto configDto)
        {
            // Groups the weights of the settings and keeps each value seen more than once; for
            // example, weights 10, 20, 10 report [10].
            int[] duplicateWeights = configDto.Settings.Select(l => l.Weight).ToArray()
               .Select(l => l)
               .GroupBy(l => l)
               .Where(l => l.Count() > 1)
               .Select(l => l.Key).ToArray();

            if (duplicateWeights.Length > 0)
            {
                throw new FeatureConfigException("Feature weights are duplicated: [" + string.Join(",", duplicateWeights) + "]");
            }
        }

        /// <summary>
        /// Validate that operation system is set properly
        /// </summary>
        /// <param name="settingDto"></param>
        public void OsIsValid(SettingDto settingDto)
        {
            // A null Os is accepted without further checks.
            if (settingDto.Os == null)
            {
                return;
            }
            // Only an exact empty string is caught here; " " passes this check, trims to "" and is
            // then reported as unsupported.
            if (settingDto.Os == string.Empty)
            {
                throw new FeatureConfigException("Os field is empty. Add a value or remove field altogether");
            }
            // Example: "Win10, macOS12.0" becomes [win10, macos12.0], both supported, while
            // "win10,,win11" yields an empty item that is reported as unsupported.
            var valuesToValidate = settingDto.Os
                .Split(',')
                .Select(l => l.Trim().ToLowerInvariant())
                .ToArray();
            // Except is set-based, so an unknown item listed twice appears only once in the
            // message.
            var unsupported = valuesToValidate.Except(_supportedOs).ToArray();
            if (unsupported.Any())
            {
                throw new FeatureConfigException("Not supported OS found: [" + string.Join(",", unsupported) + "]");
            }

            // Runs after the allow-list check, so only supported items reach it; "win10, WIN10"
            // normalizes to two win10 items and fails.
            var duplicates = valuesToValidate
                .Select(l => l)
                .GroupBy(l => l)
                .Where(l => l.Count() > 1)
                .Select(l => l.Key).ToArray();

            if (duplicates.Any())
            {
                throw new FeatureConfigException("Os duplication found: [" + string.Join(",", duplicates) + "]");
            }
        }

        /// <summary>
        /// Validate that architectures are set properly
        /// </summary>
        /// <param name="settingDto"></param>
        public void ArchitectureIsValid(SettingDto settingDto)
        {
            if (settingDto.Architecture == null)
            {
                return;
            }
            if (settingDto.Architecture == string.Empty)
            {
                throw new FeatureConfigException("Architecture field is empty. Add a value or remove field altogether");
            }
            // Same split, trim and lowercase as OsIsValid: "X64, x86" passes, "x64,x64" fails as a
            // duplicate.
            var valuesToValidate = settingDto.Architecture
                .Split(',')
                .Select(l => l.Trim().ToLowerInvariant())
                .ToArray();
            var unsupported = valuesToValidate.Except(_validArchitectures).ToArray();
            if (unsupported.Any())
            {
                throw new FeatureConfigException("Not supported architecture found: [" + string.Join(",", unsupported) + "]");
            }

            var duplicates = valuesToValidate
                .Select(l => l)
                .GroupBy(l => l)
                .Where(l => l.Count() > 1)
                .Select(l => l.Key).ToArray();

            if (duplicates.Any())
            {
                throw new FeatureConfigException("Duplicated architecture found: [" + string.Join(",", duplicates) + "]");
            }
        }

        /// <summary>
        /// Validate that channels are set properly
        /// </summary>
        /// <param name="settingDto"></param>
        public void ChannelIsValid(SettingDto settingDto)
        {
            if (settingDto.Channel == null)
            {
                return;
            }
            if (settingDto.Channel == string.Empty)
            {
                throw new FeatureConfigException("Channel field is empty. Add a value or remove field altogether");
            }
            // Same normalization: "Channel-Beta" becomes channel-beta and passes.
            var valuesToValidate = settingDto.Channel
                .Split(',')
                .Select(l => l.Trim().ToLowerInvariant())
                .ToArray();
            var unsupported = valuesToValidate.Except(_distributionChannels).ToArray();
            if (unsupported.Any())
            {
                throw new FeatureConfigException("Not supported channel found: [" + string.Join(",", unsupported) + "]");
            }

            var duplicates = valuesToValidate
                .Select(l => l)
                .GroupBy(l => l)
                .Where(l => l.Count() > 1)
                .Select(l => l.Key).ToArray();

            if (duplicates.Any())
            {
                throw new FeatureConfigException("Duplicated channels found: [" + string.Join(",", duplicates) + "]");
            }
        }

        /// <summary>
        /// Validate that versions are set properly
        /// Valid sample: string
        /// 9.4.8
        /// >=9.4
        /// </summary>
        /// <param name="settingDto"></param>
        public void VersionIsValid(SettingDto settingDto)
        {
            if (settingDto.AppVersion == null)
            {
                return;
            }
            if (settingDto.AppVersion == string.Empty)
            {
                throw new FeatureConfigException("Version field is empty. Add a value or remove field altogether");
            }
            // Removes every =, < and > wherever they appear, leaving the bare version for parsing.
            var versionToValidate = settingDto.AppVersion.Replace("=", "").Replace("<", "").Replace(">", "");
            
            // A plain version such as 9.4.8 parses as System.Version and is accepted at once;
            // System.Version needs two to four numeric parts, so "9" fails here.
            if (Version.TryParse(settingDto.AppVersion, out _))
            {
                return;
            }

            // With the operators removed, the rest must parse: ">=9.4" leaves 9.4, which parses,
            // while ">=9" leaves 9, which does not.
            if (!Version.TryParse(versionToValidate, out _))
            {
                throw new FeatureConfigException("Version format not supported [" + settingDto.AppVersion + "]");
            }

            // The raw text must start with < or >, optionally followed by =, then a digit, so
            // ">=9.4" and "<9.4" pass while "=9.4" fails.
            var regexMatch = Regex.Match(settingDto.AppVersion, @"^[<>]=?[0-9].*");

            if (!regexMatch.Success)
            {
                throw new FeatureConfigException("Version format not supported [" + settingDto.AppVersion + "]");
            }
        }

        /// <summary>
        /// Validate that additional parameters
        /// have no null or blank string values
        /// </summary>
        /// <param name="settingDto"></param>
        /// <exception cref="FeatureConfigException"></exception>
        public void AdditionalParametersAreValid(SettingDto settingDto)
        {
            if (settingDto.Additional == null)
            {
                return;
            }

            // Newtonsoft converts each property to a CLR value: a JSON null becomes null, a string
            // stays a string, and nested objects or arrays stay tokens.
            var additionals = settingDto.Additional.ToObject<System.Collections.Generic.Dictionary<string, object>>();
            if (additionals == null)
            {
                throw new FeatureConfigException($"Optional setting format not supported [{settingDto.Additional}]");                
            }

            foreach (System.Collections.Generic.KeyValuePair<string, object> keyValue in additionals)
            {
                if (keyValue.Value == null)
                {
                    throw new FeatureConfigException("Optional setting format not supported [" + keyValue.Key + "]");
                }

                // Only string values are checked for blank text; numbers, booleans and nested
                // objects pass without further checks, and an empty {} has no entries and passes.
                if (keyValue.Value is string && string.IsNullOrWhiteSpace(keyValue.Value.ToString()))
                {
                    throw new FeatureConfigException("Optional setting format not supported [" + keyValue.Key + "]");
                }
            }
        }
        
        private void IsInt(object value)
        {
            // Accepts long as well because Newtonsoft deserializes JSON integers into object as
            // long; a double such as 1.5 fails.
            if (!(value is int) && !(value is long))
            {
                throw new FeatureConfigException($"[{value}] is not int");
            }
        }

        private void IsBool(object value)
        {
            if (!(value is bool))
            {
                throw new FeatureConfigException($"[{value}] is not bool");
            }
        }

        private void IsString(object value)
        {
            if (!(value is string))
            {
                throw new FeatureConfigException($"[{value}] is not string");
            }
        }
    }
}
