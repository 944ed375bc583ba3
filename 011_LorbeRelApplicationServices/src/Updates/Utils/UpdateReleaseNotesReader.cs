/*
 * Reads the release notes as text from Resources/update.txt under the entry assembly's directory,
 * using the file IO abstraction.
 */
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.Updates;
using Liberation.Configuration;
using System.IO;

namespace LorbeRel.Application.Services.Updates.Utils;

public class UpdateReleaseNotesReader : IUpdateReleaseNotesReader
{
    private readonly IFileIO _fileIO;
    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;

    public UpdateReleaseNotesReader(IFileIO fileIO, ISandboxAssembliesCacheProvider assembliesCacheProvider)
    {
        _fileIO = fileIO;
        _assembliesCacheProvider = assembliesCacheProvider;
    }

    public async Task<string> GetReleaseNotes()
    {
        var dir = _assembliesCacheProvider.EntryAssemblyDirectory();
        var file = Path.Combine(Path.Combine(dir, "Resources"), "update.txt");

        return await _fileIO.ReadToEnd(file);
    }
}
