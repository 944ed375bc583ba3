/*
 * Copies a directory's files, and optionally its subdirectories recursively, into a destination
 * that is created when missing.
 */
using System;
using System.IO;

namespace LorbeRel.Shared
{
    public static class FilesExtensions
    {
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool overwrite)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            // A missing source fails at once, before the destination is created.
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: " + sourceDirName);
            }

            // Subdirectories are listed before any copying and are only used when copySubDirs is
            // true.
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();

            foreach (FileInfo file in files)
            {
                string tempPath = Path.Combine(destDirName, file.Name);
                // With overwrite false, an existing target file makes CopyTo throw, which stops
                // the copy partway.
                file.CopyTo(tempPath, overwrite);
            }

            if (!copySubDirs)
                return;

            foreach (DirectoryInfo subdir in dirs)
            {
                string tempPath = Path.Combine(destDirName, subdir.Name);
                // Each level recurses with the same flags, so the whole tree is copied
                // depth-first.
                DirectoryCopy(subdir.FullName, tempPath, copySubDirs, overwrite);
            }
        }
    }
}
