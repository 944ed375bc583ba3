/*
 * Extension helpers for strings: null and whitespace tests, ordinal case-insensitive comparisons,
 * simple character filters, email checks and URL joining. Most delegate straight to framework
 * string or LINQ methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;

namespace LorbeRel.Shared
{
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

        public static bool EqualsIgnoringCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool ContainsIgnoringCase(this string value, string other)
        {
            // Ordinal, ignore-case search; an empty other is found at index 0, so the result is
            // true.
            return value.IndexOf(other, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool ContainsIgnoringCase(this IEnumerable<string> collection, string value)
        {
            return collection.Any(e => e.Equals(value, StringComparison.OrdinalIgnoreCase));
        }

        public static bool StartsWithIgnoringCase(this string value, string other)
        {
            return value.StartsWith(other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The text without the given ending, compared ignoring case; text not ending with it is
        /// returned as it is.
        /// </summary>
        public static string RemoveEndIgnoringCase(this string value, string end)
        {
            // Example: "Report.TXT" with ".txt" gives "Report".
            return value.EndsWith(end, StringComparison.OrdinalIgnoreCase)
                ? value.Substring(0, value.Length - end.Length)
                : value;
        }

        public static string SafeToLowercaseString(this object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // Lowercases with invariant culture, so the result does not depend on the machine's
            // locale; null becomes an empty string.
            return value.ToString().ToLowerInvariant();
        }

        public static bool IsNumeric(this string number)
        {
            // char.IsDigit accepts any Unicode decimal digit, but signs, spaces and decimal points
            // make it false, so "-1" and "1.5" are not numeric.
            return !string.IsNullOrEmpty(number) && number.All(char.IsDigit);
        }

        public static string Join(this IEnumerable<string> collection, string separator)
        {
            return string.Join(separator, collection);
        }

        /// <summary>
        /// The text with its first letter in upper case (current culture); null or empty stays as it is.
        /// </summary>
        public static string Capitalize(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return char.ToUpper(value[0]) + value.Substring(1);
        }

        public static string LeaveOnlyLetters(this string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return new string(value.Where(char.IsLetter).ToArray());
        }

        public static bool IsValidEmail(this string email)
        {
            try
            {
                var mailAddress = new MailAddress(email);
                return mailAddress.Address == email;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool EmptyOrEqualsIgnoringCase(this string value, string valueToCompare)
        {
            // Null, empty or whitespace-only value counts as a match for any comparison value.
            return IsNullOrWhiteSpace(value) || EqualsIgnoringCase(value, valueToCompare);
        }

        public static string CombineUrl(this string baseUrl, params string[] segments)
        {
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                return null;
            }

            // Null or empty segments return the base unchanged.
            if (segments?.Length.Equals(0) ?? true)
            {
                return baseUrl;
            }

            return segments.Aggregate(baseUrl, (current, segment) => current.TrimEnd('/') + "/" + segment.TrimStart('/'));
        }
    }
}
