/*
 * Handles the two restart buttons. An app restart suspends auto-connect and then restarts the app
 * and service through the life-cycle manager. A system restart, handled as a UI event, asks the
 * system restart service to reboot.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Restart;
using LorbeRel.Core.Messages.Updates;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.Services.Updates.Handlers.Restart;

public class AppRestartHandler :
    IEventHandler<AppRestartClicked>,
    IUiEventHandler<SystemRestartClicked>
{
    private readonly ILogger<AppRestartHandler> _logger;
    private readonly ILifeCycleManager _lifeCycleManager;
    private readonly ISystemRestartService _systemRestartService;
    private readonly IAutoConnectSettingManager _autoConnectSettingManager;

    public AppRestartHandler(ILifeCycleManager lifeCycleManager, ISystemRestartService systemRestartService,
        IAutoConnectSettingManager autoConnectSettingManager, ILogger<AppRestartHandler> logger)
    {
        _lifeCycleManager = lifeCycleManager;
        _systemRestartService = systemRestartService;
        _autoConnectSettingManager = autoConnectSettingManager;
        _logger = logger;
    }

    public async Task Handle(AppRestartClicked message, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Restarting the app & service");

        // Auto-connect is suspended first, so the setting change is made before the life-cycle
        // manager restarts anything.
        _autoConnectSettingManager.SuspendAutoConnect();

        await _lifeCycleManager.Restart();
    }

    public Task Handle(SystemRestartClicked message, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Rebooting the system");
        // Restart is called synchronously and not awaited; the handler returns a completed task
        // right after the call.
        _systemRestartService.Restart();

        return Task.CompletedTask;
    }
}
