/*
 * Wraps a screenshot path in a FileInfo, exposing its full path, name and size, plus a size flag
 * that callers set.
 */
using System.IO;

namespace LorbeRel.Core.Models.UserFeedback;

public class Screenshot
{
    private readonly FileInfo _fileInfo;

    public string Path => _fileInfo.FullName;
    public string Name => _fileInfo.Name;
    /// <summary>
    /// FileInfo.Length throws if the file does not exist, and it caches the value after the first
    /// read.
    /// </summary>
    public long Size => _fileInfo.Length;

    /// <summary>
    /// Starts true; nothing in this class checks the size, so only a caller can set it false.
    /// </summary>
    public bool IsCorrectSize { get; set; } = true;

    public Screenshot(string path)
    {
        _fileInfo = new FileInfo(path);
    }
}
