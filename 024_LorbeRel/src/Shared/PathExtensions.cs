/*
 * Compares and hashes paths ignoring case and trailing separators, so "C:\Temp\" and "c:\temp" are
 * equal and hash alike.
 */
using System;
using System.IO;

namespace LorbeRel.Shared
{
    internal static class PathExtensions
    {
        public static bool PathEquals(this string path, string otherPath)
        {
            var trimmedPath = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var trimmedOtherPath = otherPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            return trimmedPath.Equals(trimmedOtherPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Trims and compares exactly as PathEquals does, so the two stay consistent when used
        /// together as an equality comparer. Separators inside the path are not normalized.
        /// </summary>
        public static int GetPathHashCode(this string path)
        {
            var trimmedPath = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return StringComparer.OrdinalIgnoreCase.GetHashCode(trimmedPath);
        }

        public static string EnsureDirectoryExists(this string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }
    }
}
