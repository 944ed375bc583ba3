/*
 * Provides a string extension that returns an asterisk when the value is flagged sensitive and
 * otherwise returns the value unchanged.
 */
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Core.Common;

[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Exposing this API to Meshnet Go.")]
public static class LogSanitization
{
    public const string Redacted = "*";

    public static string SanitizeIf(this string value, bool isSensitive)
    {
        return isSensitive ? Redacted : value;
    }
}
