/*
 * Extension methods that wrap common string checks so callers can chain them. The case-insensitive
 * helpers use ordinal comparison, except the regex pair, which uses RegexOptions.IgnoreCase.
 */
namespace Liberation.Shared;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

internal static class StringExtensions
{
    public static bool IsNullOrEmpty(this string value)
    {
        return string.IsNullOrEmpty(value);
    }

    public static bool IsNullOrWhiteSpace(this string value)
    {
        return string.IsNullOrWhiteSpace(value);
    }

    /// <summary>
    /// Returns an empty string for null instead of throwing; otherwise returns the
    /// invariant-culture lowercase form of ToString().
    /// </summary>
    public static string SafeToLowercaseString(this object value)
    {
        if (value == null)
        {
            return "";
        }

        return value.ToString().ToLowerInvariant();
    }

    /// <summary>
    /// Null or empty gives false, and every character must pass char.IsDigit, so "12" is true but
    /// "-1" and "1.5" are false.
    /// </summary>
    public static bool IsNumeric(this string number)
    {
        return !string.IsNullOrEmpty(number) && number.All(char.IsDigit);
    }

    public static string Join(this IEnumerable<string> collection, string separator)
    {
        return string.Join(separator, collection);
    }

    /// <summary>
    /// Strips trailing separators from both sides before an ordinal case-insensitive compare, so
    /// "C:\Data\" matches "c:\data".
    /// </summary>
    public static bool PathEquals(this string path, string otherPath)
    {
        return path
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
            .Equals(otherPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
    }

    public static bool NotNullOrEmpty(this string value)
    {
        return !string.IsNullOrEmpty(value);
    }

    public static bool EqualsIgnoringCase(this string value, string other)
    {
        return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Any match position counts, including index 0.
    /// </summary>
    public static bool ContainsIgnoringCase(this string value, string other)
    {
        return value.IndexOf(other, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    public static bool StartsWithIgnoringCase(this string value, string other)
    {
        return value.StartsWith(other, StringComparison.OrdinalIgnoreCase);
    }

    public static bool MatchRegexIgnoringCase(this string value, string other)
    {
        return value.RegexIgnoringCase(other).Success;
    }

    /// <summary>
    /// Compiles a new Regex from the pattern on every call; MatchRegexIgnoringCase only checks
    /// whether this first match succeeded.
    /// </summary>
    public static Match RegexIgnoringCase(this string value, string other)
    {
        Regex rx = new Regex(other, RegexOptions.IgnoreCase);
        return rx.Match(value);
    }

    public static bool EndsWithIgnoringCase(this string value, string other)
    {
        return value.EndsWith(other, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// True if any element equals value ignoring case; an empty collection gives false.
    /// </summary>
    public static bool ContainsIgnoringCase(this IEnumerable<string> collection, string value)
    {
        return collection.Any(e => e.Equals(value, StringComparison.OrdinalIgnoreCase));
    }
}
