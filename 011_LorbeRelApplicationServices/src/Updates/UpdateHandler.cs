/*
 * Handles CheckForUpdates UI events by asking the background updater service client to check the
 * requested channel. It logs the channel when one is named and logs a warning when the client
 * reports that no check was triggered.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Infrastructure.Windows.Updater;
using LorbeRel.Shared;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.Services.Updates;

public class UpdateHandler : IUiEventHandler<CheckForUpdates>
{
    private readonly ILogger<UpdateHandler> _logger;
    private readonly IUpdateServiceClientFacade _updateServiceClientFacade;

    public UpdateHandler(IUpdateServiceClientFacade updateServiceClientFacade, ILogger<UpdateHandler> logger)
    {
        _updateServiceClientFacade = updateServiceClientFacade;
        _logger = logger;
    }

    public async Task Handle(CheckForUpdates message, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Check for updates manual action received. Checking for updates...");

        if (!message.ChannelToCheck.IsNullOrEmpty())
        {
            _logger.LogInformation("Specified channel to check for an update: {0}", message.ChannelToCheck);
        }

        _logger.LogInformation("Checking for updates through background updater service");
        // The channel is passed on as given, including an empty value; only the log line above
        // depends on it being non-empty.
        var updateTriggered = await _updateServiceClientFacade.CheckForUpdates(message.ChannelToCheck);
        if (!updateTriggered)
        {
            _logger.LogWarning("Checking for updates through background updater service was not successful");
        }
    }
}
