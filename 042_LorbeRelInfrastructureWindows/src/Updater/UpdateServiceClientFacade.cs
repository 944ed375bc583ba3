/*
 * Entry point the rest of the application uses to talk to the updater service. After startup it
 * requests the client once, so the connection and product registration are set up early.
 * CheckForUpdates asks the service for updates on either the saved channel or a given one, marked
 * as manual, and returns whether the call succeeded. On an error result or an exception it closes
 * the session, so the next request builds a fresh connection.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.UpdateService.Data.Json;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Infrastructure.Windows.Updater.Connection;
using LorbeRel.Infrastructure.Windows.Updater.Product;

namespace LorbeRel.Infrastructure.Windows.Updater;

public class UpdateServiceClientFacade : IUpdateServiceClientFacade, IAfterStartup
{
    private readonly ILogger _logger;
    private readonly IUpdateServiceClientSessionManager _updateServiceClientSessionManager;
    private readonly IProductInfoProvider _productInfoProvider;

    public UpdateServiceClientFacade(
        IUpdateServiceClientSessionManager updateServiceClientSessionManager,
        IProductInfoProvider productInfoProvider,
        ILogger<UpdateServiceClientFacade> log)
    {
        _updateServiceClientSessionManager = updateServiceClientSessionManager;
        _productInfoProvider = productInfoProvider;
        _logger = log;
    }

    public async Task OnAfterStartup()
    {
        await Initialize();
    }

    /// <summary>
    /// Uses the channel stored in settings at the moment of the call.
    /// </summary>
    public async Task<bool> CheckForUpdates()
    {
        return await CheckForUpdates(_productInfoProvider.GetUpdateChannel());
    }

    public async Task<bool> CheckForUpdates(string channel)
    {
        var success = false;

        try
        {
            var client = await _updateServiceClientSessionManager.GetUpdaterServiceIpcClient();
            if (client is null)
            {
                // No client means the connection could not be built; there is no session to close,
                // so the check just fails.
                return false;
            }
            
            var result = await client.CheckForProductUpdates(
                    new()
                    {
                        Name = _productInfoProvider.Name,
                        Channel = channel,
                        Version = _productInfoProvider.AppVersion,
                        IsManual = true
                    });

            success = result.IsSuccess;

            if (!success)
            {
                _logger.LogError(
                    "Update service returned an error while trying to check for updates, " +
                    "result: {result}",
                    result.ErrorDetails);

                // Closing drops the cached client, so the next request to the session manager
                // builds a new connection instead of reusing this one.
                _updateServiceClientSessionManager.CloseSession();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error while checking for updates");
            _updateServiceClientSessionManager.CloseSession();
        }

        return success;
    }

    public async Task Initialize()
    {
        // The returned client is discarded; the call is made so the session manager builds and
        // caches the connection.
        await _updateServiceClientSessionManager.GetUpdaterServiceIpcClient();
    }
}
