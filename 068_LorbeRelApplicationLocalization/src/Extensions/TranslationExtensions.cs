using LorbeRel.Application.Localization.Contracts;

namespace LorbeRel.Application.Localization.Extensions;

/// <summary>
/// The translation extensions.
/// </summary>
public static class TranslationExtensions
{
    /// <summary>
    /// Gets single value by translation key extension method.
    /// </summary>
    /// <param name="translationKey">The translation key.</param>
    /// <returns>The value by key.</returns>
    public static string GetValue(this string translationKey) =>
        TranslationManagerProvider
            .GetSingletonManager()
            .Translate(translationKey);

    /// <summary>
    /// Gets multiple value by translation key extension method.
    /// </summary>
    /// <param name="translationKey">The translation key.</param>
    /// <param name="index">Which value to get.</param>
    /// <returns>The value by key.</returns>
    public static string GetEnumValue(this Enum translationKey, int index = 0)
    {
        return translationKey.ToTranslationAttribute() != null
            ? Translate(translationKey, index)
            : translationKey.ToString().GetValue();
    }

    /// <summary>
    /// The enum value's translated text with the arguments filled into its placeholders.
    /// </summary>
    public static string GetEnumFormattedValue(this Enum translationKey, params object[] args)
    {
        return string.Format(GetEnumValue(translationKey), args);
    }

    /// <summary>
    /// Gets enum value description.
    /// </summary>
    /// <param name="enumValue">The enum value.</param>
    /// <param name="index">The index of translation enum.</param>
    /// <returns>
    /// Translated string.
    /// </returns>
    public static string Translate(this Enum enumValue, int index = 0)
    {
        // Flag combinations and undefined values have no attribute and fall through to ToString.
        var attribute = enumValue.ToTranslationAttribute();

        if (attribute != null)
        {
            // Index selects one of the attribute's keys. An index past the end throws
            // IndexOutOfRangeException.
            return attribute.TranslationKeys[index].GetValue();
        }

        // Without the attribute the member name is returned untranslated, for example
        // "Disconnected".
        return enumValue.ToString();
    }

    /// <summary>
    /// To translation attribute.
    /// </summary>
    /// <param name="enumValue">The enum value.</param>
    /// <returns>
    /// Translation attribute.
    /// </returns>
    public static TranslationAttribute? ToTranslationAttribute(this Enum enumValue)
    {
        var enumType = enumValue.GetType();

        // ToString names only one of the members that share a value (an alias and its member), so
        // the member read is the one of that value that carries the attribute.
        var enumValueMemberInfo = enumType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .FirstOrDefault(f => f.IsDefined(typeof(TranslationAttribute), false) && enumValue.Equals(f.GetValue(null)));
        if (enumValueMemberInfo == null)
        {
            return null;
        }

        // Unlike GetTypedAttributeFromEnumMember, this also accepts attributes derived from
        // TranslationAttribute. Only the first one is used.
        return enumValueMemberInfo.GetCustomAttributes(typeof(TranslationAttribute), false).FirstOrDefault() as TranslationAttribute;
    }
}
