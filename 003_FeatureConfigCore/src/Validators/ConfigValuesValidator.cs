/*
 * Checks config-level values of a deserialized FeatureConfigDto: the schema version, that configs
 * and settings are present, feature names, the declared value type, and that each setting's Value
 * fits that type. Each method throws FeatureConfigException on failure and returns nothing
 * otherwise. The methods assume non-null arrays, which the null checks that run earlier provide.
 */
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;
using System.Linq;

namespace FeatureConfig.Core.Validators
{
    public class ConfigValuesValidator
    {
        /// <summary>
        /// Type names are matched exactly and case-sensitively, so "Int" is rejected.
        /// </summary>
        private readonly string[] _supportedTypes = new string[] { "int", "string", "bool" };
        /// <summary>
        /// Only version 1 is accepted.
        /// </summary>
        private readonly int[] _supportedVersions = new int[] { 1 };

        public void ConfigVersionIsSupported(FeatureConfigDto featureConfigDto)
        {
            if (!_supportedVersions.Contains(featureConfigDto.Version))
            {
                throw new FeatureConfigException($"Config version [{featureConfigDto.Version}] is not supported");
            }
        }

        public void FeatureNamesAreUnique(ConfigDto[] configs)
        {
            // Names are trimmed before grouping, so "A" and " A " count as duplicates, while "A"
            // and "a" do not.
            var featureNames = configs.Select(l => l.Feature.Trim()).ToArray();

            string[] duplicateFeatureNames = featureNames
                .Select(l => l)
                .GroupBy(l => l)
                .Where(l => l.Count() > 1)
                .Select(l => l.Key).ToArray();

            if (duplicateFeatureNames.Length > 0)
            {
                throw new FeatureConfigException("Feature config names are duplicated: [" + string.Join(",", duplicateFeatureNames) + "]");
            }
        }

        public void FeaturesAreProvided(ConfigDto[] configs)
        {
            if (!configs.Any())
            {
                throw new FeatureConfigException("Feature configs not provided");
            }
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so a name made only of spaces passes.
        /// </summary>
        public void FeatureNameIsNotEmpty(ConfigDto configDto)
        {
            if (string.IsNullOrEmpty(configDto.Feature))
            {
                throw new FeatureConfigException("Features name is null or empty");
            }
        }

        public void OnlySupportedTypes(ConfigDto configsDto)
        {
            if (!_supportedTypes.Contains(configsDto.Type))
            {
                throw new FeatureConfigException("Feature config's value type not supported");
            }
        }

        public void SettingsAreProvided(SettingDto[] settings)
        {
            if (!settings.Any())
            {
                throw new FeatureConfigException("Settings are not provided");
            }
        }

        public void SettingValueIsProvided(ConfigDto configDto, SettingDto settingDto)
        {
            // Newtonsoft deserializes a JSON integer into an object property as long, so the long?
            // cast normally carries the value; the int? cast covers a boxed int.
            switch (configDto.Type)
            {
                case "int":
                    long? l = settingDto.Value as long?;
                    int? i = settingDto.Value as int?;
                    if (l == null && i == null)
                    {
                        throw new FeatureConfigException(string.Format("[{0}] features value of type [{1}] is empty or miss-matches the object [{2}]", configDto.Feature, configDto.Type, settingDto.Value));
                    }
                    // A null l compares false, so only a long outside int range throws. For
                    // example, 3000000000 > 2147483647 fails here while 42 passes. A JSON 1.5
                    // arrives as double and has already failed the null check above.
                    if (l > int.MaxValue || l < int.MinValue)
                    {
                        throw new FeatureConfigException(string.Format("[{0}] features value of type [{1}] is does not fit into known type's size [{2}]", configDto.Feature, configDto.Type, settingDto.Value));  
                    }
                    break;

                case "bool":
                    if (settingDto.Value as bool? == null)
                    {
                        throw new FeatureConfigException(string.Format("[{0}] features value of type [{1}] is empty or miss-matches the object [{2}]", configDto.Feature, configDto.Type, settingDto.Value));
                    }
                    break;

                case "string":
                    // Non-string values cast to null, so both a number and "   " throw here.
                    if (string.IsNullOrWhiteSpace(settingDto.Value as string))
                    {
                        throw new FeatureConfigException(string.Format("[{0}] features value of type [{1}] is empty or miss-matches the object [{2}]", configDto.Feature, configDto.Type, settingDto.Value));
                    }
                    break;

                // OnlySupportedTypes runs earlier for the same config in ConfigValuesAreValid, so
                // this branch is reached only when the method is called on its own.
                default:
                    throw new FeatureConfigException("Value type (" + configDto.Type + ") is unknown");
            }
        }
    }
}
