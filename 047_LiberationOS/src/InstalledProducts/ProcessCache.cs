/*
 * Decides whether a process belongs to an installed product by checking whether its path starts
 * with a product install folder read from the registry, and caches each verdict per process ID. A
 * cache miss refreshes the product list and folders, then stores a timestamped ProcessCacheState.
 * Later calls for the same ID return the stored verdict until DropOldEntries evicts it.
 * GetCacheContentsLog renders the cache, product names and folders as one diagnostic string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Liberation.OS.WindowsRegistry;

namespace Liberation.OS.InstalledProducts
{
    public class ProcessCache : IProcessCache
    {
        private readonly IProductFolderFromRegistry _productFolderFromRegistry;
        /// <summary>
        /// When true, each refresh replaces _supportedProducts with the registry's subkey names,
        /// which discards any names added through AddSupportedProduct.
        /// </summary>
        private readonly bool _refreshProductList;
        private readonly List<string> _supportedProducts = new List<string>();
        private readonly List<string> _installedPaths = new List<string>();
        /// <summary>
        /// Keyed by process ID only, so a stored verdict is returned for any later process with
        /// that ID, whatever its path, until the entry is dropped.
        /// </summary>
        private readonly Dictionary<int, ProcessCacheState> _cache = new Dictionary<int, ProcessCacheState>();

        public ProcessCache(IProductFolderFromRegistry productFolderFromRegistry, bool refreshProductList = true)
        {
            _productFolderFromRegistry = productFolderFromRegistry;
            _refreshProductList = refreshProductList;
        }

        /// <summary>
        /// Wires the real registry reader with refreshing enabled, so products come from the
        /// subkeys of installedProductsRegistryKey.
        /// </summary>
        public static IProcessCache Build(string installedProductsRegistryKey, string productInstallLocationKey)
            => new ProcessCache(new ProductFolderFromRegistry(new WindowsRegistryManager(), installedProductsRegistryKey, productInstallLocationKey), true);

        /// <summary>
        /// Only has a lasting effect when the cache was built with refreshProductList false.
        /// </summary>
        public void AddSupportedProduct(string productName)
        {
            _supportedProducts.Add(productName);
        }

        /// <summary>
        /// Reads the registry again on each cache miss; products without an install location add no
        /// path.
        /// </summary>
        private void RefreshPath()
        {
            if (_refreshProductList) {
                _supportedProducts.Clear();
                _supportedProducts.AddRange(_productFolderFromRegistry.GetInstalledProducts());
            }

            _installedPaths.Clear();
            foreach (var supportedProduct in _supportedProducts) {
                var installPath = _productFolderFromRegistry.GetProductInstallPath(supportedProduct);
                if (!string.IsNullOrEmpty(installPath)) {
                    _installedPaths.Add(installPath);
                }
            }
        }

        public bool IsProcessSupported(int pid, string processName)
        {
            if (_cache.TryGetValue(pid, out var cachedProcess)) {
                return cachedProcess.IsValidated;
            }

            RefreshPath();

            foreach (var installedPath in _installedPaths) {
                // Prefix match is ordinal-insensitive only if StartsWith culture rules say so.
                if (processName.StartsWith(installedPath)) {
                    // The stored time is when the verdict was made; cache hits don't update it, so
                    // expiry counts from the first check.
                    _cache[pid] =  new ProcessCacheState(pid, processName, true, DateTime.UtcNow);
                    return true;
                }
            }

            // Negative verdicts are cached too, so a product installed later isn't recognized for
            // this ID until the entry expires.
            _cache[pid] = new ProcessCacheState(pid, processName, false, DateTime.UtcNow);
            return false;
        }

        public void DropOldEntries(int secondsExpired, DateTime utcNow)
        {
            // Keys are collected first because removing from a Dictionary while enumerating it
            // throws InvalidOperationException.
            var itemsToRemove = new List<int>();
            foreach (var keyValuePair in _cache) {
                // Example: with secondsExpired 60, an entry stamped 60 s before utcNow gives 60 >=
                // 60 and is removed. A value of zero or less removes every entry stamped at or
                // before utcNow.
                if ((utcNow - keyValuePair.Value.TimeOfAccess).TotalSeconds >= secondsExpired) {
                    itemsToRemove.Add(keyValuePair.Key);
                }
            }

            foreach (var key in itemsToRemove) {
                _cache.Remove(key);
            }
        }

        public string GetCacheContentsLog()
        {
            var sb = new StringBuilder();
            if (_cache.Any()) {
                sb.Append("Cache entries: ");
                foreach (var keyValuePair in _cache) {
                    sb.Append("Key: ").Append(keyValuePair.Key.ToString()).Append(",")
                        .Append("Value: ").Append(keyValuePair.Value).Append("; ");
                }
            }
            if (_supportedProducts.Any()) {
                sb.Append(" Supported products: ");
                _supportedProducts.ForEach(p => { sb.Append(p).Append(';'); });
            }
            if (_installedPaths.Any()) {
                sb.Append(" Installed paths: ");
                _installedPaths.ForEach(p => { sb.Append(p).Append(';'); });
            }

            // The fallback text appears only when the cache, the product list and the folder list
            // are all empty.
            return sb.Length > 0 ? sb.ToString() : "Cache empty";
        }
    }
}
