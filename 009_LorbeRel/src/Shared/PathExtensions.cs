/*
 * Path helpers that treat paths as equal when they differ only in case or trailing separators,
 * with a matching hash so both can back a comparer.
 */
using System;
using System.IO;

namespace LorbeRel.Shared
{
    internal static class PathExtensions
    {
        public static bool PathEquals(this string path, string otherPath)
        {
            // Both separator chars are trimmed, so "C:\Temp\" and "c:/Temp" trimmed this way
            // differ but "C:\Temp\" and "c:\temp" are equal.
            var pathNoEndSlash = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var otherPathNoEndSlash = otherPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return pathNoEndSlash.Equals(otherPathNoEndSlash, StringComparison.OrdinalIgnoreCase);
        }

        public static int GetPathHashCode(this string path)
        {
            var pathNoEndSlash = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // Uses the same trimming and case rule as PathEquals, so equal paths always hash
            // alike.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(pathNoEndSlash);
        }

        public static string EnsureDirectoryExists(this string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Returns its input so the call can be chained in an expression.
            return directory;
        }
    }
}
