/*
 * Deletes a file by passing the path straight to System.IO.File.Delete.
 */
using ThreatProtectionService.Infrastructure.Interfaces.Files;

namespace ThreatProtectionService.Infrastructure.Files
{
    public class FileIO : IFileIO
    {
        public void Delete(string path)
        {
            System.IO.File.Delete(path);
        }
    }
}
