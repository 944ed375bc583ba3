/*
 * Checks the shape of the parsed JSON token tree before any value is trusted: the type of the
 * version token and the property names of each config and setting. Comparisons use property names
 * only, case-sensitively, and each failure throws FeatureConfigException.
 */
using FeatureConfig.Core.Exceptions;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace FeatureConfig.Core.Validators
{
    public class JsonStructureValidator
    {
        /// <summary>
        /// ConfigContainsMandatoryFields compares against this list with SequenceEqual, so the
        /// order of the list is part of the rule.
        /// </summary>
        private readonly string[] _mandatoryConfigFields = new string[]
        {
            "Feature",
            "Type",
            "Settings"
        };

        private readonly string[] _mandatorySettingFields = new string[]
        {
            "Value",
            "Weight"
        };

        private readonly string[] _optionalSettingsFields = new string[]
        {
            "Os",
            "Architecture",
            "AppVersion",
            "Channel",
            "Additional"
        };

        /// <summary>
        /// Validates that config contains all mandatory fields
        /// </summary>
        /// <param name="jToken"></param>
        public void ConfigContainsMandatoryFields(JToken jToken)
        {
            var siblingJToken = jToken.Children<JProperty>().Select(l => l.Name).ToArray();

            // SequenceEqual demands exactly these three names in this order and no others, so both
            // Type, Feature, Settings and a config with an extra field fail.
            bool? configValueContainsOptionalPropertiesResult = siblingJToken?.SequenceEqual(_mandatoryConfigFields);

            if (!configValueContainsOptionalPropertiesResult.GetValueOrDefault())
            {
                throw new FeatureConfigException("Config does not have one or more mandatory fields");
            }
        }

        /// <summary>
        /// Validates that setting contains all mandatory fields
        /// </summary>
        /// <param name="jToken"></param>
        public void SettingContainsMandatoryFields(JToken jToken)
        {
            var siblingJToken = jToken.Children<JProperty>().Select(l => l.Name).ToArray();

            // Intersect keeps the setting's own order, so Value must come before Weight, and other
            // fields may sit between them. For example, Weight, Value yields [Weight, Value] and
            // fails, while Value, Os, Weight yields [Value, Weight] and passes.
            bool? configValueContainsMandatoryPropertiesResult = siblingJToken?.Intersect(_mandatorySettingFields).SequenceEqual(_mandatorySettingFields);

            if (!configValueContainsMandatoryPropertiesResult.GetValueOrDefault())
            {
                throw new FeatureConfigException("Settings does not have one or more mandatory fields");
            }
        }

        /// <summary>
        /// Check if setting contains unsupported fields
        /// </summary>
        /// <param name="jToken"></param>
        public void SettingContainsOnlyOptionalFields(JToken jToken)
        {
            var siblingJToken = jToken.Children<JProperty>().Select(l => l.Name).ToArray();

            // Whatever remains after removing the mandatory and optional names is unknown; a
            // lowercase "os" remains and is rejected.
            var fieldsWithOptionalAndUnknown = siblingJToken?.Except(_mandatorySettingFields).Except(_optionalSettingsFields);

            if (fieldsWithOptionalAndUnknown.Any())
            {
                throw new FeatureConfigException("Settings contains unsupported fields");
            }
        }

        /// <summary>
        /// Check if version field is integer
        /// </summary>
        /// <param name="jProperty"></param>
        public void VersionValueIsInt(JProperty jProperty)
        {
            // A string "1" or a float 1.0 is rejected; whether the integer is a supported version
            // is checked later by ConfigVersionIsSupported.
            bool isVersionValueInt = jProperty.Value.Type == JTokenType.Integer;

            if (!isVersionValueInt)
            {
                throw new FeatureConfigException("Version value is not integer");
            }
        }
    }
}
