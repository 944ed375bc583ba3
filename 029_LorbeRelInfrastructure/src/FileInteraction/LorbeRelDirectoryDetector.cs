using System;
using System.IO;
using LorbeRel.Core.Interfaces.FileInteraction;

namespace LorbeRel.Infrastructure.FileInteraction;

/// <summary>
/// Whether a path lies in this installation's own folder.
/// </summary>
public class LorbeRelDirectoryDetector : ILorbeRelDirectoryDetector
{
    public bool IsMelranexDirectory(string installPath)
    {
        if (string.IsNullOrEmpty(installPath))
        {
            return false;
        }

        var installDirectory = Path.GetFullPath(AppContext.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar);
        return Path.GetFullPath(installPath).StartsWith(installDirectory, StringComparison.OrdinalIgnoreCase);
    }
}
