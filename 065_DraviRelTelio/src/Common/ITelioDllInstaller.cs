using DraviRel.Telio.Results;

namespace DraviRel.Telio.Common
{
    /// <summary>
    /// Contract for placing the native library on disk for a chosen DllType. IsDllInstalled returns
    /// a pair of flags, so a caller should install again when either flag is false. FullDllName
    /// gives the file name that belongs to a DllType.
    /// </summary>
    public interface ITelioDllInstaller
    {
        /// <summary>
        /// Check if Telio dll is installed, and what is its version
        /// </summary>
        /// <param name="directoryName">Directory path that is required to contain Telio dll</param>
        /// <param name="dllType">Which telio dll is interested (x86 or x64)</param>
        /// <returns>
        /// First bool: True if telio dll is installed in directory path, False if is not
        /// Second bool: True if version is higher or equal to one contained in wireguard-telio lib, False if is lower
        /// </returns>
        (bool isInstalled, bool isVersionUpToDate) IsDllInstalled(string directoryName, DllType dllType);

        /// <summary>
        /// Install Telio dll compatible with adapter version, return result of action
        /// </summary>
        /// <param name="dirName">Destination where is going to be installed Telio dll</param>
        /// <param name="dllType">Which telio dll is interested to be installed (x86 or x64)</param>
        /// <returns>Result of Telio dll installation action</returns>
        Result<bool> InstallDll(string dirName, DllType dllType);

        /// <summary>
        /// Get telio dll name
        /// </summary>
        /// <param name="dllType">Which telio dll is interested (x86 or x64)</param>
        /// <returns>Name of telio dll type</returns>
        string FullDllName(DllType dllType);
    }
}
