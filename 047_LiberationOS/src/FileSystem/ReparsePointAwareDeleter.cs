using System.IO;

namespace Liberation.OS.FileSystem
{
    /// <summary>
    /// Deletes files without following reparse points (symbolic links, junctions): a link is
    /// removed itself, and a file reached through a redirected folder is left alone.
    /// </summary>
    public static class ReparsePointAwareDeleter
    {
        public static void DeleteFile(string path)
        {
            var file = new FileInfo(path);

            for (var directory = file.Directory; directory != null; directory = directory.Parent)
            {
                if (directory.Exists && directory.Attributes.HasFlag(FileAttributes.ReparsePoint))
                {
                    return;
                }
            }

            // On a link, File.Delete removes the link and not its target.
            File.Delete(file.FullName);
        }
    }
}
