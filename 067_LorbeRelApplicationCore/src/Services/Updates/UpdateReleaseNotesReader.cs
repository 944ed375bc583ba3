/*
 * Reads release-notes text from the file "update.txt" in a "Resources" folder under the
 * entry-assembly directory reported by the sandbox assemblies cache provider, and returns the
 * whole file as a string.
 */
using System.IO;
using System.Threading.Tasks;
using Liberation.Configuration;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Application.Core.Services.Updates.Utils;

namespace LorbeRel.Application.Core.Services.Updates
{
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
            var resourcesDirectory = _assembliesCacheProvider.EntryAssemblyDirectory();
            var filePath = Path.Combine(Path.Combine(resourcesDirectory, "Resources"), "update.txt");

            return await _fileIO.ReadToEnd(filePath);
        }
    }
}
