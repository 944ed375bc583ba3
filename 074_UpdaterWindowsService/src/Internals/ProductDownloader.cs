/*
 * Downloads a pending product's setup from its feed URL to its download path through
 * ISetupDownloader. Any exception becomes a logged error and a false result, so callers branch on
 * the bool instead of catching.
 */
using Flare.Net.Internals;
using NLog;
using System;
using System.Threading.Tasks;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals
{
    internal class ProductDownloader : IProductDownloader
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly ISetupDownloader _setupDownloader;

        public ProductDownloader(ISetupDownloader setupDownloader)
        {
            _setupDownloader = setupDownloader;
        }

        public async Task<bool> Download(ProductToInstall product)
        {
            try
            {
                await _setupDownloader.DownloadAsync(product.FeedUrl, product.DownloadPath);
                return true;
            }
            catch (Exception e)
            {
                // The product name fills the message placeholder, and the exception is attached to
                // the log entry.
                _logger.Error(e, "Could not download product {product.Name}", product.Name);
            }

            return false;
        }
    }
}
