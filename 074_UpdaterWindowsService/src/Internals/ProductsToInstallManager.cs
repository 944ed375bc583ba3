/*
 * Reads the products waiting to be installed from subkeys of one registry key, where each subkey
 * name is a product name and its values are that product's configuration. It also removes a
 * product by deleting its subkey and its downloaded file.
 */
using NLog;
using System;
using System.Collections.Generic;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces.Internals.IO;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Interfaces.Registry;

namespace UpdaterWindowsService.Internals
{
    internal class ProductsToInstallManager : IProductsToInstallManager
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IRegistryManager _registryManager;
        private readonly IFileIO _fileIo;

        public ProductsToInstallManager(IRegistryManager registryManager, IFileIO fileIo)
        {
            _registryManager = registryManager;
            _fileIo = fileIo;
        }

        /// <summary>
        /// This is a lazy iterator, so the registry is read only when the caller enumerates. Each
        /// product's values are read as the loop reaches it, and products whose values cannot be
        /// read or built are silently skipped.
        /// </summary>
        public IEnumerable<ProductToInstall> GetAll()
        {
            var productNames = _registryManager.GetSubKeys("SOFTWARE\\DraviRel\\ProductsToInstall");

            foreach (var productName in productNames)
            {
                var product = GetProductInfo(productName);
                if (product != null)
                {
                    yield return product;
                }
            }
        }

        public void Delete(ProductToInstall product)
        {
            try
            {
                // The subkey is deleted first. If that throws, the file is left in place, and
                // errors from either step are logged instead of being thrown.
                _registryManager.DeleteSubKey("SOFTWARE\\DraviRel\\ProductsToInstall", product.Name);
                _fileIo.Delete(product.DownloadPath);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error cleaning up after install");
            }
        }

        private ProductToInstall GetProductInfo(string productName)
        {
            try
            {
                var configuration = _registryManager.GetValues("SOFTWARE\\DraviRel\\ProductsToInstall", productName);

                return new ProductToInstall(productName, configuration);
            }
            catch
            {
                // Covers failures in the ProductToInstall constructor as well as registry reads,
                // and GetAll treats the null as "skip".
                return null;
            }
        }
    }
}
