/*
 * Declares an asynchronous Save and a Restore that takes a file path and returns bool.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings
{
    public interface ISettingsBackupManager
    {
        Task Save();

        bool Restore(string corruptedConfigFilePath);
    }
}
