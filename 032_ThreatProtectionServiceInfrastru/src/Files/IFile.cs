/*
 * Abstracts file existence, copy, delete and length lookup, plus deleting files in a folder by
 * pattern, which can be cancelled.
 */
using System.Threading;

namespace ThreatProtectionService.Infrastructure.Files;

public interface IFile
{
    bool Exists(string path);

    void Copy(string sourceFileName, string destFileName);

    void Delete(string path);

    void DeleteFiles(string folderPath, string pattern, CancellationToken ct);

    long GetLength(string path);
}
