using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.Files;

public static class FileIOExtensions
{
    /// <summary>
    /// The apps whose executable is still on disk, in their order; a null list gives an empty one.
    /// </summary>
    public static List<AppInfo> FilterOutNonexistingApps(this IFileIO fileIO, IEnumerable<AppInfo> apps)
    {
        return (apps ?? Enumerable.Empty<AppInfo>()).Where(app => fileIO.Exists(app.Path)).ToList();
    }
}
