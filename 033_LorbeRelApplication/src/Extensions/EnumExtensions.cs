/*
 * Reads attributes on enum members: a custom sort order, an automation id, and a reverse lookup
 * from Description text back to the member.
 */
using System;
using System.Reflection;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Attributes;

namespace LorbeRel.Application.Extensions;

public static class EnumExtensions
{
    public static int GetEnumCustomOrder(this Enum enumValue)
    {
        // Members without an EnumCustomOrder attribute get order 0.
        return enumValue.GetTypedAttributeFromEnumMember<EnumCustomOrder>()?.Order ?? 0;
    }

    public static T? GetValueFromDescription<T>(this string description) where T : Enum
    {
        // Only fields carrying a DescriptionAttribute can match. The first case-insensitive match
        // wins; with no match the method returns default(T), which for an enum is its zero value.
        foreach (var item in typeof(T).GetFields())
        {
            if ((Attribute.GetCustomAttribute(item, typeof(System.ComponentModel.DescriptionAttribute))
                as System.ComponentModel.DescriptionAttribute) is { } attribute && description.EqualsIgnoringCase(attribute.Description))
            {
                    return (T?)item.GetValue(null);
                
            }
                
        }

        return default;
    }

    public static string? GetAutomationId(this Enum enumValue)
    {
        return enumValue.GetTypedAttributeFromEnumMember<AutomationIdAttribute>()?.AutomationId;
    }

    private static bool EqualsIgnoringCase(this string value, string other)
    {
        return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
    }
}
