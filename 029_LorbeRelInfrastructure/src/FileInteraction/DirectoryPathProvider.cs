using System;
using System.IO;
using LorbeRel.Core.Interfaces.FileInteraction;

namespace LorbeRel.Infrastructure.FileInteraction;

/// <summary>
/// The machine-wide data folder (all users' application data, LorbeRel) and the folder of the
/// running version's files.
/// </summary>
public class DirectoryPathProvider : IDirectoryPathProvider
{
    public string GetProgramDataPath() =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel");

    public string GetServiceVersionPath() => AppContext.BaseDirectory;
}
