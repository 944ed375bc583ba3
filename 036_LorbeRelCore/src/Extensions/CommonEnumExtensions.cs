using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Extensions;

/// <summary>
/// Reads the description attributes on enum members and finds a member by one of them.
/// </summary>
public static class CommonEnumExtensions
{
    /// <summary>
    /// The member's Description attribute text (a plain Description before one derived from it, such
    /// as a protocol's ProtocolMeta beside it), or the member name when it has none.
    /// </summary>
    public static string GetDescription(this Enum value) =>
        GetAttributes(value).OrderBy(a => a.GetType() != typeof(DescriptionAttribute)).FirstOrDefault()?.Description ?? value.ToString();

    /// <summary>
    /// The member's analytics label (either copy of the AnalyticsDescription attribute), or the
    /// member name when it has none.
    /// </summary>
    public static string GetAnalyticsDescription(this Enum value) =>
        GetAttributes(value).FirstOrDefault(a => a is AnalyticsDescription or Contracts.Attributes.AnalyticsDescription)?.Description
        ?? value.ToString();

    /// <summary>
    /// The member's protocol/technology analytics label, or the member name when it has none.
    /// </summary>
    public static string GetProtocolTechnologyAnalyticsDescription(this Enum value) =>
        GetAttribute<ProtocolTechnologyAnalyticsDescription>(value)?.Description ?? value.ToString();

    /// <summary>
    /// The member's translation key, or the member name when it has none.
    /// </summary>
    public static string GetTranslatedDescription(this Enum value) =>
        GetAttribute<TranslatedDescription>(value)?.Description ?? value.ToString();

    /// <summary>
    /// The member whose EnumMember value equals the text (ordinal); default(TEnum) when none does.
    /// </summary>
    public static TEnum GetEnumValueFromEnumMember<TEnum>(this string value)
        where TEnum : struct, Enum
    {
        foreach (var field in typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            if (field.GetCustomAttribute<System.Runtime.Serialization.EnumMemberAttribute>(false)?.Value == value)
            {
                return (TEnum)field.GetValue(null)!;
            }
        }

        return default;
    }

    /// <summary>
    /// The first member whose TAttribute description matches (any of them for a
    /// MultiDescription), ignoring case; default(TEnum) when none does.
    /// </summary>
    public static TEnum GetEnumValueByDescription<TEnum, TAttribute>(this string? description)
        where TEnum : struct, Enum
        where TAttribute : DescriptionAttribute
    {
        if (description is null)
        {
            return default;
        }

        foreach (var field in typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            foreach (var attribute in field.GetCustomAttributes<TAttribute>(false))
            {
                var descriptions = attribute is MultiDescriptionAttribute multi
                    ? multi.Descriptions
                    : new[] { attribute.Description };
                if (descriptions.Any(d => string.Equals(d, description, StringComparison.OrdinalIgnoreCase)))
                {
                    return (TEnum)field.GetValue(null)!;
                }
            }
        }

        return default;
    }

    private static T? GetAttribute<T>(Enum value) where T : Attribute =>
        value.GetType().GetField(value.ToString())?.GetCustomAttribute<T>(false);

    private static DescriptionAttribute[] GetAttributes(Enum value) =>
        value.GetType().GetField(value.ToString())?.GetCustomAttributes<DescriptionAttribute>(false).ToArray()
        ?? Array.Empty<DescriptionAttribute>();
}
