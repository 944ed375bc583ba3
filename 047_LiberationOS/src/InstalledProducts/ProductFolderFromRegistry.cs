/*
 * Reads installed product names and their install folders through IRegistryManager's local-machine
 * calls. Each folder is normalized for use as a path prefix: a trailing version-number folder is
 * dropped and a final backslash is added.
 */
using Liberation.OS.WindowsRegistry;
using System;
using System.Linq;

namespace Liberation.OS.InstalledProducts
{
    public class ProductFolderFromRegistry : IProductFolderFromRegistry
    {
        private readonly IRegistryManager _registryManager;
        private readonly string _installedProductsRegistryKey;
        private readonly string _productInstallLocationKey;

        public ProductFolderFromRegistry(IRegistryManager registryManager, string installedProductsRegistryKey, string productInstallLocationKey)
        {
            _registryManager = registryManager;
            _installedProductsRegistryKey = installedProductsRegistryKey;
            _productInstallLocationKey = productInstallLocationKey;
        }

        public string GetProductInstallPath(string productName)
        {
            var productTree = _installedProductsRegistryKey + "\\" + productName;
            // A missing value or one that isn't a string yields an empty string, which
            // ProcessCache skips.
            if (_registryManager.GetLocalMachineRegistryValue(productTree, _productInstallLocationKey) is string installedLocation) {
                return DropVersionIfExtra(installedLocation);
            }
            return "";
        }

        public string[] GetInstalledProducts() => _registryManager.GetLocalMachineSubKeys(_installedProductsRegistryKey);

        /// <summary>
        /// Example: C:\Apps\Tool\2.5 ends in a field Version.TryParse accepts, so it becomes
        /// C:\Apps\Tool\. A single number such as 2 doesn't parse, and a path ending in a backslash
        /// has an empty last field, so neither is shortened.
        /// </summary>
        public static string DropVersionIfExtra(string fullPath)
        {
            var directories = fullPath.Split('\\');
            return AddFinalBackslashIfNecessary(
                Version.TryParse(directories.Last(), out _) //Is last field like Windscribe 2.5.0?
                    ? string.Join("\\", directories.Take(directories.Length - 1)) //If yes, just take 'Windscribe' folder
                    : fullPath);
        }

        private static string AddFinalBackslashIfNecessary(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath)) {
                return "";
            }
            // The final backslash limits prefix matches to whole folders, so C:\Apps\Tool\ does
            // not match C:\Apps\ToolBox\run.exe.
            if (fullPath[fullPath.Length - 1] != '\\') {
                fullPath += '\\';
            }
            return fullPath;
        }
    }
}
