namespace LorbeRel.Core.Interfaces.WindowsRegistry
{
    /// <summary>
    /// Windows registry manager interface
    /// </summary>
    public interface IRegistryManager
    {
        /// <summary>
        /// Gets the local machine hive key value
        /// </summary>
        /// <param name="registryPath">Registry path to specified key</param>
        /// <param name="registryKey">Key</param>
        /// <param name="defaultValue">Default key value that will be returned if something fails</param>
        /// <returns>Registry hive key value</returns>
        object GetLocalMachineRegistryValue(string registryPath, string registryKey, object defaultValue = null);

        /// <summary>
        /// Sets the local machine hive key value
        /// </summary>
        /// <param name="registryPath">Registry path to specified key</param>
        /// <param name="registryKey">Registry key</param>
        /// <param name="registryValue">Registry key value</param>
        void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue);

        /// <summary>
        /// Gets the current user registry hive value
        /// </summary>
        /// <param name="registryPath">Registry path to specified key</param>
        /// <param name="registryKey">Registry key</param>
        /// <param name="defaultValue">Value that will be returned if everything fails</param>
        /// <returns>Registry hive key value</returns>
        object GetCurrentUserRegistryValue(string registryPath, string registryKey, object defaultValue = null);

        /// <summary>
        /// Sets the current user hive key value
        /// </summary>
        /// <param name="registryPath">Registry path to specified key</param>
        /// <param name="registryKey">Registry key</param>
        /// <param name="registryValue">Registry key value</param>
        void SetCurrentUserRegistryValue(string registryPath, string registryKey, object registryValue);
    }
}
