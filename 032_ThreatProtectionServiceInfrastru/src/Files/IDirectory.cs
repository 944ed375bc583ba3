/*
 * Abstracts directory creation and existence checks by path.
 */
using System.IO;

namespace ThreatProtectionService.Infrastructure.Files;

public interface IDirectory
{
    DirectoryInfo CreateDirectory(string path);
    bool Exists(string path);
}
