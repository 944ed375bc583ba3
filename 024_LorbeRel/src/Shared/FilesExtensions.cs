/*
 * Copies a directory's files to a destination, and optionally its whole subtree, creating target
 * directories as needed.
 */
using System.IO;

namespace LorbeRel.Shared
{
    public static class FilesExtensions
    {
        public static void DirectoryCopy(
            string sourceDirName, string destDirName, bool copySubDirs, bool overwrite)
        {
            var sourceDirectory = new DirectoryInfo(sourceDirName);

            if (!sourceDirectory.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // Subdirectories are listed before the destination is created, so a destination nested
            // inside the source is not picked up and copied into itself.
            var dirs = sourceDirectory.GetDirectories();

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            var files = sourceDirectory.GetFiles();
            foreach (var file in files)
            {
                var newFilePath = Path.Combine(destDirName, file.Name);
                // With overwrite false, an existing file at the target makes CopyTo throw, which
                // stops the copy partway.
                file.CopyTo(newFilePath, overwrite);
            }

            if (copySubDirs)
            {
                foreach (var subdir in dirs)
                {
                    var subDirPath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, subDirPath, copySubDirs, overwrite);
                }
            }
        }
    }
}
