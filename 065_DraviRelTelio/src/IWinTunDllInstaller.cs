/*
 * Declares installing wintun.dll into a directory and checking whether it exists and matches.
 */
using DraviRel.Telio.Results;

namespace DraviRel.Telio
{
    public interface IWinTunDllInstaller
    {
        Result<bool> InstallWinTun(string dirName);

        (bool dllExists, bool upToDate) IsWinTunInstalled(string directoryName);
    }
}
