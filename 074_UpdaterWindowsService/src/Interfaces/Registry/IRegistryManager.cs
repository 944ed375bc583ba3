/*
 * Lists a key's subkeys, deletes a subkey, and reads a subkey's values into a string-keyed
 * dictionary.
 */
using System.Collections.Generic;

namespace UpdaterWindowsService.Interfaces.Registry
{
    /// <summary>
    /// Access to keys under HKEY_LOCAL_MACHINE.
    /// </summary>
    public interface IRegistryManager
    {
        string[] GetSubKeys(string key);

        void DeleteSubKey(string keyName, string subKeyName);

        IDictionary<string, object> GetValues(string keyName, string subKeyName);
    }
}
