using System.Reflection;

namespace LorbeRel.Application.Localization.Extensions;

/// <summary>
/// Extended methods
/// </summary>
public static class CommonEnumExtensions
{
    /// <summary>
    /// Gets enum value.
    /// </summary>
    /// <param name="valueName">Name of enum value to look for.</param>
    /// <typeparam name="T">The <see cref="Enum"/> type.</typeparam>
    /// <returns>Enum value.</returns>
    public static T GetEnumValueByValueName<T>(this string valueName)
        where T : struct, Enum
    {
        if (!typeof(T).IsEnum)
        {
            throw new InvalidOperationException();
        }

        // If parsing fails, default(T) is returned. Numeric text also parses, so "3" gives value 3
        // even if no member has that value.
        Enum.TryParse(valueName, out T outValue);
        return outValue;
    }

    /// <summary>
    /// Gets type attribute of enum value specified.
    /// </summary>
    /// <param name="enumValue">The enum value.</param>
    /// <typeparam name="T">Attribute type.</typeparam>
    /// <returns>Attribute value. Null if not found.</returns>
    public static T? GetTypedAttributeFromEnumMember<T>(this Enum enumValue)
        where T : Attribute
    {
        var enumType = enumValue.GetType();

        // Combined flags or undefined values give a name like "A, B" or "5" that matches no
        // member, and the result is then null.
        var enumMembers = enumType.GetMember(enumValue.ToString());
        if (enumMembers.Length == 0)
        {
            return null;
        }

        // Only an exact type match counts; attributes derived from T are skipped.
        return enumMembers[0].GetCustomAttributes<T>(false).FirstOrDefault(t => t.GetType() == typeof(T));
    }
}
