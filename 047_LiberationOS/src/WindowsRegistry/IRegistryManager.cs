/*
 * Contract for reading and writing registry values under the local machine, current user, users
 * and classes root hives, listing subkeys for the first two, and creating or deleting classes root
 * keys.
 */
namespace Liberation.OS.WindowsRegistry
{
  public interface IRegistryManager
  {
    /// <summary>
    /// Each getter's defaultValue parameter is null when the caller omits it, and values are passed
    /// and returned as object.
    /// </summary>
    object GetLocalMachineRegistryValue(string registryPath, string registryKey, object defaultValue = null);

    void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue);

    object GetCurrentUserRegistryValue(string registryPath, string registryKey, object defaultValue = null);

    void SetCurrentUserRegistryValue(string registryPath, string registryKey, object registryValue);

    object GetUsersRegistryValue(string registryPath, string registryKey, object defaultValue = null);

    void SetUsersRegistryValue(string registryPath, string registryKey, object registryValue);

    string[] GetLocalMachineSubKeys(string registryPath);

    string[] GetCurrentUserSubKeys(string registryPath);

    void CreateClassesRootRegistrySubkey(string registryPath, string registryKey);

    void SetClassesRootRegistryValue(string registryPath, string registryKey, object registryValue);

    object GetClassesRootRegistryValue(string registryPath, string registryKey, object defaultValue = null);

    void DeleteClassesRootRegistrySubKeyTree(string registryKey);
  }
}
