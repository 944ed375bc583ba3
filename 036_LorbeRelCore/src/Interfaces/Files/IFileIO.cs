using System;
using System.IO;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Files;

/// <summary>
/// Wrapper class for file IO operations.
/// </summary>
public interface IFileIO
{
    /// <summary>
    /// Determines whether the specified file exists.
    /// </summary>
    /// <param name="path">The file to check.</param>
    /// <returns>true if the caller has the required permissions and path contains the name of an existing file; otherwise, false. This method also returns false if path is null, an invalid path, or a zero-length string. If the caller does not have sufficient permissions to read the specified file, no exception is thrown and the method returns false regardless of the existence of path.</returns>
    bool Exists(string path);

    /// <summary>
    /// Deletes the specified file.
    /// </summary>
    /// <param name="path">The name of the file to be deleted.</param>
    void Delete(string path);

    /// <summary>
    /// Copies an existing file to a new file. Overwriting a file of the same name is allowed.
    /// </summary>
    /// <param name="sourceFileName">The file to copy.</param>
    /// <param name="destFileName">The name of the destination file. This should not be a directory.</param>
    /// <param name="overwrite">When <see langword="true"/>, overwrite the destination file if it already exists. When <see langword="false"/> this method will throw an IOException if the destination file already exists.</param>
    void Copy(string sourceFileName, string destFileName, bool overwrite = false);

    /// <summary>
    /// Asynchronously reads the entire contents of a specified file.
    /// </summary>
    /// <param name="filePath">The file path to open for reading.</param>
    /// <returns>File content</returns>
    Task<string> ReadToEnd(string filePath);

    /// <summary>
    /// Returns a FileStream object under exclusive file lock.
    /// </summary>
    /// <param name="path">The location of the file.</param>
    /// <returns>FileStream object under exclusive file lock.</returns>
    FileStream GetFileLock(string path);

    /// <summary>
    /// Creates a new file, writes the specified string to the file, and then closes the file. If the target file already exists, it is overwritten.
    /// </summary>
    /// <param name="path">The file to write to.</param>
    /// <param name="text">The string to write to the file.</param>
    void WriteAllText(string path, string text);

    /// <summary>
    /// Returns the date and time, in coordinated universal time (UTC) format, that the specified file or directory was last written to.
    /// </summary>
    /// <param name="path">The file or directory for which to obtain write date and time information.</param>
    /// <returns>A System.DateTime structure set to the date and time that the specified file or directory was last written to.</returns>
    DateTime GetLastWriteTimeUtc(string path);
}
