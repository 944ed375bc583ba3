/*
 * Declares the contract for checking and installing the WinTun and Telio DLLs, reporting presence
 * separately for x64 and x86.
 */
using DraviRel.Telio.Results;
using System.Management;

namespace DraviRel.Telio
{
    public enum DllType
    {
        WinTun,
        Telio
    }

    public interface ITelioDllInstaller
    {
        (bool x64, bool x86) IsDllInstalled(string directoryName, DllType dllType);

        Result<bool> InstallDll(string dirName, DllType dllType);

        string FullDllName(DllType dllType);
    }
}
