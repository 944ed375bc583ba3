/*
 * Contract with a single operation: deleting the file at a given path.
 */
namespace ThreatProtectionService.Infrastructure.Interfaces.Files
{
    public interface IFileIO
    {
        void Delete(string path);
    }
}
