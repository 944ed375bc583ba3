/*
 * Validates a feature-config JSON file in stages, and each stage throws on its first failure
 * instead of returning a result. ValidateJsonStrict first checks the file and the raw JSON text.
 * ValidateJsonMainParts then checks the token layout, nulls and config-level values, and the
 * per-setting values are checked last. Each stage re-parses or re-deserializes the same text into
 * FeatureConfigDto, and later stages rely on earlier ones: the positional token walks assume a
 * root object, and the loops over Configs and Settings assume the null checks have passed. The
 * shared static validators hold no state beyond fixed lists.
 */
using FeatureConfig.Core.Model.Dto;
using FeatureConfig.Core.Validators;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;

namespace FeatureConfig.Core
{
    public static class FeatureConfigValidator
    {
        private static readonly JsonValidator _jsonValidator = new JsonValidator();
        private static readonly JsonStructureValidator _jsonStructureValidator = new JsonStructureValidator();
        private static readonly NullValidator _nullValidator = new NullValidator();
        private static readonly ConfigValuesValidator _configValuesValidator = new ConfigValuesValidator();
        private static readonly SettingValidator _settingValidator = new SettingValidator();


        public static void ValidateJsonStrict(string jsonPath)
        {
            // Existence, syntax and duplicate-name checks run before anything is deserialized, so
            // the later stages only see well-formed JSON with a root object.
            JsonIsValid(jsonPath);

            var json = File.ReadAllText(jsonPath);

            ValidateJsonMainParts(json);

            // Setting filters are checked only after the config-level checks have made sure
            // Configs and each Settings array are non-null and non-empty.
            SettingValuesAreValid(json);

        }

        /// <summary>
        /// Callers can pass text that never went through JsonIsValid; malformed text then fails
        /// with whatever JToken.Parse throws, not with a FeatureConfigException.
        /// </summary>
        public static void ValidateJsonMainParts(string json)
        {
            JsonStructureIsValid(json);
            DoesNotContainNulls(json);
            ConfigValuesAreValid(json);
        }

        private static void JsonIsValid(string jsonPath)
        {
            _jsonValidator.FileExist(jsonPath);

            var json = File.ReadAllText(jsonPath);

            _jsonValidator.IsValid(json);

            _jsonValidator.NoDuplication(json);
        }

        private static void JsonStructureIsValid(string json)
        {
            var jToken = JToken.Parse(json);

            // Checks that the first root property, whatever its name, holds a JSON integer.
            _jsonStructureValidator.VersionValueIsInt(jToken.Children<JProperty>().First());

            // Last is the final root property and First is its value, so the configs array must be
            // the last root property; each child is one config object.
            foreach (var jTokenConfig in jToken.Last.First.Children().ToArray())
            {
                _jsonStructureValidator.ConfigContainsMandatoryFields(jTokenConfig);

                // Same positional walk: ConfigContainsMandatoryFields has just required exactly
                // Feature, Type, Settings in that order, so Last is always Settings here.
                foreach (var jTokenSetting in jTokenConfig.Last.First.Children().ToArray())
                {
                    // Unknown fields are reported before missing mandatory ones.
                    _jsonStructureValidator.SettingContainsOnlyOptionalFields(jTokenSetting);
                    _jsonStructureValidator.SettingContainsMandatoryFields(jTokenSetting);
                }
            }
        }

        private static void DoesNotContainNulls(string json)
        {
            var featureConfigDto = JsonConvert.DeserializeObject<FeatureConfigDto>(json);

            _nullValidator.NotNull(featureConfigDto);
            _nullValidator.NotNull(featureConfigDto.Configs);
            foreach (var config in featureConfigDto.Configs)
            {
                _nullValidator.NotNull(config.Settings);
            }
        }

        private static void ConfigValuesAreValid(string json)
        {
            var featureConfigDto = JsonConvert.DeserializeObject<FeatureConfigDto>(json);

            _configValuesValidator.ConfigVersionIsSupported(featureConfigDto);
            _configValuesValidator.FeaturesAreProvided(featureConfigDto.Configs);
            _configValuesValidator.FeatureNamesAreUnique(featureConfigDto.Configs);
            foreach (var config in featureConfigDto.Configs)
            {
                _configValuesValidator.FeatureNameIsNotEmpty(config);
                // OnlySupportedTypes runs before SettingValueIsProvided for the same config, so
                // that switch only sees int, string or bool.
                _configValuesValidator.OnlySupportedTypes(config);
                _configValuesValidator.SettingsAreProvided(config.Settings);
                foreach (var setting in config.Settings)
                {
                    _configValuesValidator.SettingValueIsProvided(config, setting);
                }
            }
        }

        private static void SettingValuesAreValid(string json)
        {
            var featureConfigDto = JsonConvert.DeserializeObject<FeatureConfigDto>(json);

            foreach (var config in featureConfigDto.Configs)
            {
                // Weight uniqueness is checked per config; the same weight may appear in different
                // configs.
                _settingValidator.WeightsAreUnique(config);
                foreach (var setting in config.Settings)
                {
                    _settingValidator.ArchitectureIsValid(setting);
                    _settingValidator.ChannelIsValid(setting);
                    _settingValidator.OsIsValid(setting);
                    _settingValidator.VersionIsValid(setting);
                    _settingValidator.ValueMatchesType(config, setting);
                    _settingValidator.AdditionalParametersAreValid(setting);
                }
            }
        }
    }
}
