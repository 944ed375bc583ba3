using System.Collections.Generic;

namespace UpdaterWindowsService.Interfaces.Internals.IO
{
    /// <summary>
    /// File access for setup files.
    /// </summary>
    public interface IFileIO
    {
        IEnumerable<string> GetOldSetupFiles(string path);

        void Delete(string file);
    }
}
