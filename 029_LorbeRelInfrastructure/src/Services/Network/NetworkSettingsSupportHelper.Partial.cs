/*
 * Source-generated regexes match a Windows profile path such as C:\Users\name, with group 1
 * holding the part up to Users\.
 */
using System.Text.RegularExpressions;

namespace LorbeRel.Infrastructure.Services.Network;

public static partial class NetworkSettingsSupportHelper
{
    [GeneratedRegex(@"([A-Za-z]:\\+Users\\+)[^\\]+", RegexOptions.IgnoreCase)]
    private static partial Regex UserPathRegex();

    /// <summary>
    /// This variant is case-sensitive, so a lowercase "users" segment does not match.
    /// </summary>
    [GeneratedRegex(@"([A-Za-z]:\\+Users\\+)[^\\]+", RegexOptions.None)]
    private static partial Regex UserPathCaseSensitiveRegex();
}
