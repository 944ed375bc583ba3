/*
 * Holds a file path and rejects null or empty with ArgumentNullException, so every instance has a
 * path.
 */
using System;

namespace LorbeRel.DiagnosticsTool.Logic.Dumps;

public class FileResult
{
    public FileResult(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentNullException(nameof(path));
        }
        Path = path;
    }

    public string Path { get; }
}
