/*
 * Keeps one lazily built connection to the updater service: a client, an RPC session on that
 * client, and a product server on that session whose callbacks are republished as application
 * events through the event facade. GetUpdaterServiceIpcClient returns the cached client or, under
 * a static async lock, builds the chain through the connection factory and registers the product.
 * The constructor starts the heartbeat checker with this instance, and a failed heartbeat takes
 * the same lock and rebuilds the chain. CloseSession disposes the server and clears all three
 * fields, so the next client request starts over.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Interfaces;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Infrastructure.Windows.Updater.Product;
using UpdateFoundMessage = Melranex.Communication.UpdateService.Data.Json.UpdateFoundMessage;
using UpdateDownloadedMessage = Melranex.Communication.UpdateService.Data.Json.UpdateDownloadedMessage;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Messages.Updates;

namespace LorbeRel.Infrastructure.Windows.Updater.Connection;

public class UpdateServiceClientSessionManager : IUpdateServiceClientSessionManager, IDisposable
{
    /// <summary>
    /// Static, so every instance of this class serializes initialization and reinitialization on
    /// this one lock.
    /// </summary>
    private static readonly AsyncLock _lock = new();
    private readonly ILogger _logger;
    private readonly IProductRegistrator _productRegistrator;
    private readonly IUpdateServiceConnectionFactory _connectionFactory;
    private readonly IEventFacade _eventFacade;

    private IUpdateServiceIpcClient? _client;
    private RpcSession? _session;
    private IProductIpcServer? _productIpcServer;

    public UpdateServiceClientSessionManager(
        IProductRegistrator productRegistrator,
        IUpdateServiceConnectionFactory connectionFactory,
        IUpdaterServiceHeartbeatChecker heartbeatChecker,
        IEventFacade eventFacade,
        ILogger<UpdateServiceClientSessionManager> logger)
    {
        _productRegistrator = productRegistrator;
        _connectionFactory = connectionFactory;
        _eventFacade = eventFacade;
        _logger = logger;

        // The handler is attached before the checker starts, so it is already in place when ticks
        // begin.
        heartbeatChecker.HeartbeatFailed += OnHeartbeatFailed;
        heartbeatChecker.Start(this);
    }

    /// <summary>
    /// Initialize catches its own exceptions, so a failed rebuild is logged rather than escaping
    /// this async void handler.
    /// </summary>
    private async void OnHeartbeatFailed(object? sender, EventArgs e)
    {
        // Takes _lock, so it cannot overlap a concurrent GetUpdaterServiceIpcClient.
        using var _ = await _lock.LockAsync();
        await Reinitialize();
    }

    public async Task<IUpdateServiceIpcClient?> GetUpdaterServiceIpcClient()
    {
        // Once a client exists, callers return here without touching the lock.
        if (_client is not null)
        {
            return _client;
        }

        using var _ = await _lock.LockAsync();

        // Check again in case another thread initialized the client while we were waiting
        if (_client is not null)
        {
            return _client;
        }

        // Initialize can leave _client null, in which case callers get null and the next call
        // tries again.
        await Initialize();

        return _client;
    }

    private async Task Initialize()
    {
        try
        {
            _logger.LogInformation("Initializing");

            // CreateClient returns null when no updater pipe is found; returning with _client null
            // makes the next request retry.
            _client = _connectionFactory.CreateClient();
            if (_client is null)
            {
                _logger.LogError("Could not create updater service client");
                return;
            }

            // Detaches the handlers from any previous server before it is replaced, so that server
            // no longer reaches this instance.
            UnsubscribeFromHostEvents();
            _session = await _connectionFactory.CreateSession(_client);
            _productIpcServer = _connectionFactory.CreateServer(_session);

            // Handlers are attached before registration, so they are in place once the service
            // knows about this product.
            SubscribeToHostEvents();
            await _productRegistrator.Register(_client);

            _logger.LogInformation("Initialization done");
        }
        catch (Exception ex)
        {
            // Clearing the client and server makes the next GetUpdaterServiceIpcClient retry;
            // _session keeps whatever was assigned before the failure.
            _client = null;
            _productIpcServer = null;
            _logger.LogError(ex, "Could not initialize connection to updater service");
        }
    }

    private async Task Reinitialize()
    {
        _logger.LogWarning("Re-initializing");
        await Initialize();
    }

    private void SubscribeToHostEvents()
    {
        _productIpcServer!.OnUpdatesDownloaded += OnUpdatesDownloaded;
        _productIpcServer.OnUpdatesFound += OnUpdatesFound;
        _productIpcServer.OnUpdatesInstalled += OnUpdatesInstalled;
        _productIpcServer.OnAppShutdownRequired += OnAppShutdownRequired;
        _productIpcServer.OnNoUpdatesFound += OnNoUpdatesFound;
        _productIpcServer.OnSystemRebootRequired += OnSystemRebootRequired;
        _productIpcServer.OnUpdatesFailedToInstall += OnUpdatesFailedToInstall;
        _productIpcServer.OnUpdatesFailedToDownload += OnUpdatesFailedToDownload;
    }

    /// <summary>
    /// Each callback handler maps one server notification to an application event and reports
    /// success back to the service.
    /// </summary>
    private async Task<RpcResult> OnSystemRebootRequired(UpdateInstallResultMessage arg)
    {
        await _eventFacade.PublishAsync(new SystemRebootRequiredByUpdater(arg.InstallSuccess, arg.ExitCode));

        return RpcResult.Success();
    }

    private async Task<RpcResult> OnNoUpdatesFound()
    {
        await _eventFacade.Publish(new NoUpdatesFound());

        return RpcResult.Success();
    }

    private async Task<RpcResult> OnAppShutdownRequired(UpdateInstallResultMessage arg)
    {
        await _eventFacade.PublishAsync(new AppShutdownRequestedForUpdate(arg.Version, arg.Path));

        return RpcResult.Success();
    }

    private async Task<RpcResult> OnUpdatesInstalled(UpdateInstallResultMessage arg)
    {
        await _eventFacade.PublishAsync(new UpdateInstalled(
                arg.InstallSuccess,
                arg.Version,
                arg.Path,
                arg.Title,
                arg.Description));

        return RpcResult.Success();
    }

    private async Task<RpcResult> OnUpdatesFound(UpdateFoundMessage arg)
    {
        await _eventFacade.PublishAsync(new UpdateWasFound());

        return RpcResult.Success();
    }

    private async Task<RpcResult> OnUpdatesDownloaded(UpdateDownloadedMessage arg)
    {
        await _eventFacade.PublishAsync(new UpdateWasDownloaded());

        return RpcResult.Success();
    }

    private async Task<RpcResult> OnUpdatesFailedToInstall(UpdateInstallResultMessage arg)
    {
        await _eventFacade.PublishAsync(new UpdateInstallFailed(arg.ExitCode));

        return RpcResult.Success();
    }

    private async Task<RpcResult> OnUpdatesFailedToDownload()
    {
        await _eventFacade.PublishAsync(new UpdateFailedToDownload());

        return RpcResult.Success();
    }

    private void UnsubscribeFromHostEvents()
    {
        // The server is still null on the first Initialize and on Dispose before any connection
        // was made.
        if (_productIpcServer is null)
        {
            return;
        }

        _productIpcServer.OnUpdatesDownloaded -= OnUpdatesDownloaded;
        _productIpcServer.OnUpdatesFound -= OnUpdatesFound;
        _productIpcServer.OnUpdatesInstalled -= OnUpdatesInstalled;
        _productIpcServer.OnAppShutdownRequired -= OnAppShutdownRequired;
        _productIpcServer.OnNoUpdatesFound -= OnNoUpdatesFound;
        _productIpcServer.OnSystemRebootRequired -= OnSystemRebootRequired;
        _productIpcServer.OnUpdatesFailedToInstall -= OnUpdatesFailedToInstall;
        _productIpcServer.OnUpdatesFailedToDownload -= OnUpdatesFailedToDownload;
    }

    /// <summary>
    /// Dispose detaches and disposes the server first; clearing the fields afterwards forces the
    /// next client request to rebuild the whole chain.
    /// </summary>
    public void CloseSession()
    {
        Dispose();

        _session = null;
        _client = null;
        _productIpcServer = null;
    }

    /// <summary>
    /// Only the product server is released, and only if it implements IDisposable; the client and
    /// session are left alone and fields stay set.
    /// </summary>
    public void Dispose()
    {
        UnsubscribeFromHostEvents();
        (_productIpcServer as IDisposable)?.Dispose();
    }
}
