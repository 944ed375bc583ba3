/*
 * Compares and hashes paths ignoring case after trimming trailing separators, so "C:\Data\" and
 * "c:\data" are equal and hash alike, which keeps PathEquals and GetPathHashCode consistent with
 * each other. EnsureDirectoryExists creates the folder if needed and returns the same string for
 * chaining.
 */
using System;
using System.IO;
using System.Security.AccessControl;

namespace LorbeRel.Shared
{
    internal static class PathExtensions
    {
        public static bool PathEquals(this string path, string otherPath)
        {
            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Equals(otherPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }

        public static int GetPathHashCode(this string path)
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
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
