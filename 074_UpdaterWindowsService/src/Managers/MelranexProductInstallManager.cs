/*
 * Polls once a minute for pending products and, for each one, downloads and then installs it. The
 * product is removed from the pending list afterwards whatever the outcome. The timer's Elapsed
 * event drives CheckForProductsToInstall, and polling starts only after Start is called. A
 * single-slot semaphore keeps passes from overlapping. A tick that cannot take the semaphore
 * within one second is dropped, so a long pass causes later ticks to be skipped rather than
 * queued. Products within a pass are handled one at a time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces.Internals;
using ITimer = UpdaterWindowsService.Interfaces.Internals.ITimer;
using NLog;

namespace UpdaterWindowsService.Managers
{
    internal class MelranexProductInstallManager : IDisposable
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IProductInstaller _productInstaller;
        private readonly IProductDownloader _productDownloader;
        private readonly IProductsToInstallManager _productsToInstallManager;

        private readonly ITimer _timer;

        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        public MelranexProductInstallManager(
            IProductInstaller productInstaller,
            IProductDownloader productDownloader,
            ITimer timer,
            IProductsToInstallManager productsToInstallManager)
        {
            _productInstaller = productInstaller;
            _productDownloader = productDownloader;
            _productsToInstallManager = productsToInstallManager;
            _timer = timer;

            _timer.Interval = TimeSpan.FromMinutes(1);
            _timer.Elapsed += CheckForProductsToInstall;
        }

        public void Start()
        {
            _timer.Start();
        }

        /// <summary>
        /// This is async void, so nothing awaits it. Errors after the semaphore is taken are caught
        /// and logged here so they do not escape the event handler.
        /// </summary>
        private async void CheckForProductsToInstall(object sender, ElapsedEventArgs e)
        {
            if (!await _semaphoreSlim.WaitAsync(TimeSpan.FromSeconds(1)))
            {
                return;
            }

            try
            {
                foreach (var product in _productsToInstallManager.GetAll())
                {
                    await ProcessProduct(product);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Could not process products to install");
            }
            finally
            {
                // The semaphore is released after each pass, even when the pass throws.
                _semaphoreSlim.Release();
            }
        }

        private async Task ProcessProduct(ProductToInstall product)
        {
            try
            {
                // On a false result the method returns early, but the finally block still deletes
                // the entry, so a failed download is not retried on a later tick.
                if (!await _productDownloader.Download(product))
                {
                    _logger.Error("Could not install product {productName}", product.Name);
                    return;
                }

                await _productInstaller.Install(product);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Could not install product {productName}", product.Name);
            }
            finally
            {
                // Runs after success, download failure and exceptions alike. Delete logs its own
                // errors rather than throwing.
                _productsToInstallManager.Delete(product);
            }
        }

        public void Dispose()
        {
            _semaphoreSlim?.Dispose();
        }
    }
}
