/*
 * Installs a product by handing it to the injected setup launcher and turns any exception into a
 * logged false result. Afterwards it always deletes the product's setup file through the file
 * abstraction, whether the install succeeded, failed or threw.
 */
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Data.Enums;
using Melranex.Communication.UpdateService.Interfaces;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using System;
using System.Threading.Tasks;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Internals.Message;
using UpdaterWindowsService.Interfaces.Internals.IO;
using UpdaterWindowsService.Data;

namespace UpdaterWindowsService.Internals
{
    public class ProductInstaller : IProductInstaller
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        private readonly ISetupLauncher _setupLauncher;
        private readonly IFileIO _fileIo;

        public ProductInstaller(
            ISetupLauncher setupLauncher,
            IFileIO fileIo)
        {
            _setupLauncher = setupLauncher;
            _fileIo = fileIo;
        }

        public async Task<bool> Install(ProductToInstall product)
        {
            try
            {
                // The bool returned by LaunchSetup is passed on; false means every attempt
                // failed.
                return await _setupLauncher.LaunchSetup(product);
            }
            catch (Exception e)
            {
                // Exceptions become false, so callers see a single failure signal, and the
                // exception itself reaches only the log.
                _logger.Error("Could not install product {productName}", e, product.Name);
                return false;
            }
            finally
            {
                // Runs after success, failure and exception alike, so the setup file is removed
                // even when the launcher gave up, and a later call cannot reuse it.
                _fileIo.Delete(product.SetupPath);
            }
        }
    }
}
