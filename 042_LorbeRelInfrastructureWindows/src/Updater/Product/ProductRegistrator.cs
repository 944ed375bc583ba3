/*
 * Registers this app with the update service through the client passed in. It builds one
 * registration message from the product info, the resolved feed URL, the app's own base folder and
 * an Updates folder under the program-data path. It sends the message, and a refused result is
 * logged and then turned into an exception. Register is the only entry point, and the class keeps
 * no state between calls.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Interfaces;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Updates;

namespace LorbeRel.Infrastructure.Windows.Updater.Product;

/// <summary>
/// Tells the update service which feed and channel to watch for the app and where to put setups.
/// A refused registration throws, so the session manager drops the connection and retries later.
/// </summary>
public class ProductRegistrator : IProductRegistrator
{
    private readonly IProductInfoProvider _productInfoProvider;
    private readonly IUpdateUrlResolver _updateUrlResolver;
    private readonly IDirectoryPathProvider _directoryPathProvider;
    private readonly ILogger<ProductRegistrator> _logger;

    public ProductRegistrator(
        IProductInfoProvider productInfoProvider,
        IUpdateUrlResolver updateUrlResolver,
        IDirectoryPathProvider directoryPathProvider,
        ILogger<ProductRegistrator> logger)
    {
        _productInfoProvider = productInfoProvider;
        _updateUrlResolver = updateUrlResolver;
        _directoryPathProvider = directoryPathProvider;
        _logger = logger;
    }

    public async Task Register(IUpdateServiceIpcClient client)
    {
        // Initializers run top to bottom, so the silent-update setting is awaited before the
        // message is sent. If that await or any provider throws, nothing is sent.
        var result = await client.RegisterProduct(new ProductRegistrationMessage
        {
            Name = _productInfoProvider.Name,
            Version = _productInfoProvider.AppVersion,
            Channel = _productInfoProvider.GetUpdateChannel(),
            FeedUrl = _updateUrlResolver.Resolve(),
            InstallLocation = AppContext.BaseDirectory,
            BackgroundUpdate = await _productInfoProvider.IsSilentBackgroundUpdateEnabled(),
            DownloadSavePath = Path.Combine(_directoryPathProvider.GetProgramDataPath(), "Updates")
        });

        // The error details go into both the log entry and the exception text.
        if (!result.IsSuccess)
        {
            _logger.LogError("Update service refused the product registration: {error}", result.ErrorDetails);
            throw new InvalidOperationException($"Product registration failed: {result.ErrorDetails}");
        }
    }
}
