using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Liberation.Shared
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Shortcut to <see cref="string.IsNullOrEmpty(string)"/> without naming class
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns>true if the value parameter is null or an empty string (""); otherwise, false.</returns>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Shortcut to <see cref="string.IsNullOrWhiteSpace(string)" /> without naming class
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns>true if the value parameter is null or IString.Empty, or if value consists exclusively of white-space characters.</returns>
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Returns string value, or empty string if null
        /// and calls ToLowerInvariant
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns>value.ToString?.ToLowerInvariant ?? string.Empty</returns>
        public static string SafeToLowercaseString(this object value)
        {
            // A null value gives an empty string instead of throwing, so the result can be
            // compared without a null check.
            if (value == null)
            {
                return string.Empty;
            }
            return value.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// Tests if string consists only of numbers
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static bool IsNumeric(this string number)
        {
            // An empty or null string gives false. char.IsDigit also accepts non-ASCII Unicode
            // digits, so a true result does not guarantee the text parses as an int.
            return !string.IsNullOrEmpty(number) && number.All(char.IsDigit);
        }

        /// <summary>
        /// Join collection of strings using the provided separator
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string Join(this IEnumerable<string> collection, string separator)
        {
            return string.Join(separator, collection);
        }

        /// <summary>
        /// Compares two paths if they are pointing to the same location ignoring case and
        /// trailing slashes.
        /// </summary>
        /// <param name="path">Path beging compared</param>
        /// <param name="otherPath">Other path</param>
        /// <returns></returns>
        public static bool PathEquals(this string path, string otherPath)
        {
            // Only trailing separators are trimmed, so "C:\a\" equals "c:\A", but "." or ".."
            // segments are not resolved. A null on either side throws.
            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                .Equals(otherPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                    StringComparison.OrdinalIgnoreCase);
        }

        public static bool NotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        public static bool EqualsIgnoringCase(this string value, String other)
        {
            // The static Equals is null-tolerant: two nulls are equal, and null never equals a
            // non-null string.
            return String.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool ContainsIgnoringCase(this string value, string other)
        {
            // An empty other always gives true, because IndexOf finds an empty string at position
            // 0.
            return value.IndexOf(other, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool StartsWithIgnoringCase(this string value, string other)
        {
            return value.StartsWith(other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool MatchRegexIgnoringCase(this string value, string other)
        {
            return RegexIgnoringCase(value, other).Success;
        }

        public static Match RegexIgnoringCase(this string value, string other)
        {
            // other is a regex pattern, not literal text, so metacharacters must be escaped. A new
            // Regex is built on each call, and an invalid pattern throws ArgumentException.
            var regex = new Regex(other, RegexOptions.IgnoreCase);
            return regex.Match(value);
        }

        public static bool EndsWithIgnoringCase(this string value, string other)
        {
            return value.EndsWith(other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool ContainsIgnoringCase(this IEnumerable<string> collection, string value)
        {
            // An empty collection gives false. A null element throws when reached, because Equals
            // is called on the element.
            return collection.Any(e => e.Equals(value, StringComparison.OrdinalIgnoreCase));
        }
    }
}
