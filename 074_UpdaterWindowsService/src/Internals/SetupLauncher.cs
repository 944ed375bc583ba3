/*
 * Installs a product by calling the installer up to three times, with a 30-second pause after each
 * failed attempt. Only exit code 0 counts as success. Any other code, including a restart request,
 * leads to another attempt.
 */
using System;
using System.Threading.Tasks;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals
{
    internal class SetupLauncher : ISetupLauncher
    {
        public static readonly TimeSpan ProductInstallRetryDelay = TimeSpan.FromSeconds(30);
        private const int ProductInstallRetryCount = 3;

        private readonly IInstaller _installer;

        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        public SetupLauncher(IInstaller installer)
        {
            _installer = installer;
        }

        public async Task<bool> LaunchSetup(ProductToInstall product)
        {
            var tries = 0;
            while (tries < ProductInstallRetryCount)
            {
                // With both flags false, no background-update switch is passed and /CLOSEBGU=false
                // is added to the installer arguments.
                var returnCode = _installer.Install(product.SetupPath, product.Name, false, false);

                if (returnCode == 0)
                {
                    return true;
                }

                _logger.Debug("Failed to install product {name}, error: {returnCode}, attempt no. {i}", product.Name, returnCode, tries + 1);

                // The pause also follows the third failure, so a product that never installs
                // returns false after three attempts and about 90 seconds of waiting.
                await Task.Delay(ProductInstallRetryDelay);
                tries++;
            }

            return false;
        }
    }
}
