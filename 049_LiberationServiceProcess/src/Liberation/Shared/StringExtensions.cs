using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Liberation.Shared
{
    /// <summary>
    /// String extension methods
    /// </summary>
    internal static class StringExtensions
    {
        /// <summary>
        /// Check if a string is null or empty
        /// </summary>
        /// <param name="value">Instance of a string value</param>
        /// <returns>True if the string is null or emtpy</returns>
        public static bool IsNullOrEmpty(this string value)
        {
            // Null and empty both give true; whitespace-only text gives false.
            return (string.IsNullOrEmpty(value));
        }

        /// <summary>
        /// Checks if a string is null or whitespace
        /// </summary>
        /// <param name="value">Instance of a string value</param>
        /// <returns>True if a string is null or whitespace</returns>
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return (string.IsNullOrWhiteSpace(value));
        }

        /// <summary>
        /// String value to lowercase
        /// </summary>
        /// <param name="value">Instance of the object value</param>
        /// <returns>A lowercase string</returns>
        public static string SafeToLowercaseString(this object value)
        {
			// A null value becomes an empty string instead of throwing, so callers can pass
			// unchecked objects.
			if(value == null)
			{
				return "";
			}
            // Invariant lowering keeps the result the same whatever the current thread culture is.
            return (value.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Check if the string is a number. (Integer)
        /// </summary>
        /// <param name="number">Instance of the string</param>
        /// <returns>True if the string only contains numbers.</returns>
        public static bool IsNumeric(this string number)
        {
            // Null or empty gives false. Signs, decimal points and spaces also give false, so "-5"
            // and "1.0" are not numeric.
            return (!string.IsNullOrEmpty(number) && number.All(char.IsDigit));
        }

        /// <summary>
        /// Join all the strings in a list
        /// </summary>
        /// <param name="collection">Collection of strings</param>
        /// <param name="separator">The character to join the strings with</param>
        /// <returns>A string</returns>
        public static string Join(this System.Collections.Generic.IEnumerable<string> collection, string separator)
        {
            // A null separator joins with nothing, and null elements become empty strings.
            return (string.Join(separator, collection));
        }

        /// <summary>
        /// Strips a trailing backslash from a string when comparing.
        /// </summary>
        public static bool PathEquals(this string path, string otherPath)
        {
			// Both sides lose every trailing separator of either kind before an ordinal,
			// case-insensitive compare, so "C:\App\" equals "c:\app". Neither argument may be
			// null.
			return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Equals(otherPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The string is not null or empty.
        /// </summary>
        public static bool NotNullOrEmpty(this string value)
        {
            return (!(string.IsNullOrEmpty(value)));
        }

        /// <summary>
        /// Compare a string in a case insensitive way
        /// </summary>
        public static bool EqualsIgnoringCase(this string value, string other)
        {
            return (string.Equals(value, other, System.StringComparison.OrdinalIgnoreCase));

        }

        /// <summary>
        /// Check if the string value contains another string
        /// </summary>
        /// <param name="value">Instance of the string</param>
        /// <param name="other">String to check against</param>
        public static bool ContainsIgnoringCase(this string value, string other)
        {
            // An empty other is found at index 0, so it counts as contained in any value.
            return (value.IndexOf(other, System.StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Determines whether a string starts with another string class, ignoring case.
        /// </summary>
        /// <param name="value">Instance of the string</param>
        /// <param name="other">String to check against</param>
        public static bool StartsWithIgnoringCase(this string value, string other)
        {
            return (value.StartsWith(other, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Checks if the string matches a reg ex pattern, ignoring case.
        /// </summary>
        public static bool MatchRegexIgnoringCase(this string value, string other)
        {
            return (RegexIgnoringCase(value, other).Success);
        }

        /// <summary>
        /// Returns a regex matching based on a string, ignoring case.
        /// </summary>
        public static Match RegexIgnoringCase(this string value, string other)
        {
            // Other is a regex pattern, not literal text, so "." or "(" keep their regex meaning.
            // An invalid pattern throws ArgumentException. A new Regex is built on every call.
            var regEx = new Regex(other, RegexOptions.IgnoreCase);
            return (regEx.Match(value));
        }

        /// <summary>
        /// Determines whether a string ends with another string class, ignoring case.
        /// </summary>
        /// <param name="value">Instance of the string</param>
        /// <param name="other">String to check against</param>
        public static bool EndsWithIgnoringCase(this string value, string other)
        {
            return (value.EndsWith(other, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Determines if a collection contains a specific value, ignoring case.
        /// </summary>
        public static bool ContainsIgnoringCase(this System.Collections.Generic.IEnumerable<string> collection, string value)
        {
            // Elements must match whole, ordinal and case-insensitive. An empty collection gives
            // false, and a null element throws.
            return collection.Any(e => e.Equals(value, System.StringComparison.OrdinalIgnoreCase));
        }

    }
}
