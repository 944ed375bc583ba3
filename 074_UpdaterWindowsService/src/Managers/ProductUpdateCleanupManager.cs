/*
 * Deletes leftover setup files for a set of products. For each product it chooses a folder:
 * DownloadSavePath, or, when that is null or empty, a folder named after the product under the
 * local application data folder. It asks the file service for the old setup files in that folder
 * and deletes only those that pass the certificate verifier's signature check.
 */
namespace UpdaterWindowsService.Managers
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Melranex.Communication.UpdateService.Interfaces;
    using Melranex.Logging.Abstractions;
    using Melranex.Logging;

    using UpdaterWindowsService.Interfaces.Data;
    using UpdaterWindowsService.Interfaces.Internals;
    using UpdaterWindowsService.Interfaces.Internals.IO;

    public class ProductUpdateCleanupManager
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        private readonly IFileIO _fileIo;
        private readonly ICertificateVerificator _certificateVerificator;

        public ProductUpdateCleanupManager(IFileIO fileIo, ICertificateVerificator certificateVerificator)
        {
            _fileIo = fileIo;
            _certificateVerificator = certificateVerificator;
        }

        public void Cleanup(IEnumerable<IProduct> products)
        {
            _logger.Debug("Cleaning old setup files");
            foreach (var product in products)
            {
                // An empty string is treated like null. For example, a product named Foo with an
                // empty path is cleaned in LocalApplicationData\Foo.
                if (string.IsNullOrEmpty(product.DownloadSavePath))
                {
                    CleanUpDefaultDirectory(product);
                }
                else
                {
                    // Exceptions from the file service or the verifier are not caught here, so one
                    // failure stops cleanup of the remaining products.
                    CleanupDirectory(product.DownloadSavePath);
                }
            }
            
        }

        private void CleanUpDefaultDirectory(IProduct product)
        {
            var directoryPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), product.Name);
            CleanupDirectory(directoryPath);
        }

        private void CleanupDirectory(string productDownloadSavePath)
        {
            // Which files count as old is decided entirely by GetOldSetupFiles; this method only
            // filters and deletes them.
            var files = _fileIo.GetOldSetupFiles(productDownloadSavePath);
            foreach (var file in files)
            {
                // Files that fail the signature check are left in place without any error, and the
                // loop moves on to the next file.
                if (!_certificateVerificator.VerifyFileSignature(file))
                {
                    _logger.Debug("Skipping {file}, most likely not one of ours", file);
                    continue;
                }

                _fileIo.Delete(file);
                _logger.Debug("Deleted {file}", file);
            }
        }
    }
}
