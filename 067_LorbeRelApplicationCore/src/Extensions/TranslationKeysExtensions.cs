/*
 * Turns TranslationKeys values, and enum members tagged with TranslationKeyAttribute, into text
 * from the shared TranslationManager instance. Each key is looked up by its enum member name.
 */
using System;
using System.Linq;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;
using TranslationManager = LorbeRel.Application.Localization.TranslationManager;

namespace LorbeRel.Application.Core.Extensions
{
    public static class TranslationKeysExtensions
    {
        public static string GetValue(this TranslationKeys key)
        {
            return TranslationManager.Instance.TranslateAsString(key.ToString());
        }

        /// <summary>
        /// With no format arguments the raw translation is returned, so any braces in it are not
        /// parsed by string.Format.
        /// </summary>
        public static string GetValue(this TranslationKeys key, params object[] stringFormatArgs)
        {
            if (stringFormatArgs.Length == 0)
            {
                return GetValue(key);
            }

            return string.Format(GetValue(key), stringFormatArgs);
        }

        /// <summary>
        /// Reflects on the enum member. A value with no named member, such as an undefined number,
        /// falls back to ToString, and so does a member without the attribute: Kept in
        /// FileHistoryItemActionTypes yields "Kept". An index beyond the attribute's keys yields
        /// the default TranslationKeys value, which is then translated.
        /// </summary>
        public static string GetTranslation(this Enum enumValue, int index = 0)
        {
            var memInfo = enumValue.GetType().GetMember(enumValue.ToString());
            if (memInfo.Length > 0)
            {
                var attribute = memInfo[0].GetCustomAttributes(false).OfType<TranslationKeyAttribute>().FirstOrDefault();
                if (attribute == null)
                {
                    return enumValue.ToString();
                }

                return attribute.TranslationKeys.ElementAtOrDefault(index).GetValue();
            }

            return enumValue.ToString();
        }

        public static string GetTranslationFromDemand(this Enum enumValue, int index = 0)
        {
            var memInfo = enumValue.GetType().GetMember(enumValue.ToString());
            if (memInfo.Length == 0)
            {
                return enumValue.ToString();
            }

            var attribute = memInfo[0].GetCustomAttributes(false).OfType<TranslationKeyAttribute>().ElementAtOrDefault(0);
            return attribute != null ? attribute.TranslationKeys.ElementAtOrDefault(index).GetValue() : enumValue.ToString();
        }
    }
}
