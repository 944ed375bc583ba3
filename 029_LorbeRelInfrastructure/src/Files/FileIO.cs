using System;
using System.IO;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Files;

namespace LorbeRel.Infrastructure.Files;

/// <summary>
/// IFileIO over System.IO.
/// </summary>
public class FileIO : IFileIO
{
    public bool Exists(string path) => File.Exists(path);

    public void Delete(string path) => File.Delete(path);

    public void Copy(string sourceFileName, string destFileName, bool overwrite = false) =>
        File.Copy(sourceFileName, destFileName, overwrite);

    public async Task<string> ReadToEnd(string filePath)
    {
        using var reader = new StreamReader(filePath);
        return await reader.ReadToEndAsync();
    }

    /// <summary>
    /// Opened for reading and writing and shared with no one, so the lock holds until the stream is disposed.
    /// </summary>
    public FileStream GetFileLock(string path) =>
        new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);

    public void WriteAllText(string path, string text) => File.WriteAllText(path, text);

    public DateTime GetLastWriteTimeUtc(string path) => File.GetLastWriteTimeUtc(path);
}
