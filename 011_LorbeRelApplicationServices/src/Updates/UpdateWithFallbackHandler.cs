/*
 * Handles a manual check-for-updates request by asking the background updater service first. Only
 * if that check reports failure does it mark the service as not responding and run the legacy
 * sandbox updater with the same channel. The marking comes before the sandbox check on purpose.
 * With UpdateWithFallbackNotifier as the status notifier, sandbox notifications are published only
 * while that flag is set, so skipping or reordering it would leave the fallback check silent.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Infrastructure.Windows.Updater;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.Updates;

#pragma warning disable CS0618
/// <summary>
/// CS0618 is suppressed around this class so that its use of obsolete members builds without
/// warnings.
/// </summary>
[Obsolete("Only here to provide fallback in case updater service is not functioning or disabled")]
public class UpdateWithFallbackHandler : IUiEventHandler<CheckForUpdates>
{
    private readonly ILogger<UpdateWithFallbackHandler> _logger;
    private readonly ISandboxUpdater _sandboxUpdater;
    private readonly IUpdateServiceClientFacade _updateServiceClientFacade;
    private readonly IUpdateServiceStatusNotifier _updateServiceStatusNotifier;

    public UpdateWithFallbackHandler(
        ISandboxUpdater sandboxUpdater,
        IUpdateServiceClientFacade updateServiceClientFacade,
        ILogger<UpdateWithFallbackHandler> logger,
        IUpdateServiceStatusNotifier updateServiceStatusNotifier)
    {
        _sandboxUpdater = sandboxUpdater;
        _updateServiceClientFacade = updateServiceClientFacade;
        _logger = logger;
        _updateServiceStatusNotifier = updateServiceStatusNotifier;
    }

    public async Task Handle(CheckForUpdates message, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Check for updates manual action received. Checking for updates...");
        // A null or empty channel is only left out of the log; it is still passed on unchanged to
        // both updaters.
        if (!message.ChannelToCheck.IsNullOrEmpty())
        {
            _logger.LogInformation("Specified channel to check for an update: {0}", message.ChannelToCheck);
        }

        _logger.LogInformation("Checking for updates through background updater service");
        // A false result triggers the fallback. An exception thrown here propagates out of Handle,
        // and no fallback runs.
        var success = await _updateServiceClientFacade.CheckForUpdates(message.ChannelToCheck);
        if (success)
            return;

        _logger.LogInformation(
            "Checking for updates with background updater service failed. Falling back to legacy sandbox updater");
        // Must come before the sandbox check so that notifications raised during it are not
        // suppressed.
        _updateServiceStatusNotifier.ServiceNotResponding();
        _sandboxUpdater.CheckForUpdates(message.ChannelToCheck);
    }
}
#pragma warning restore CS0618
