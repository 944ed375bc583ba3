/*
 * Sends a developer analytics event at error level for each of three updater failures: the updater
 * service is not installed, the update installer fails, or the updater service fails to install.
 * The last two also pass the event's error code.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Interfaces;
using LorbeRel.Core.Models.Updates;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class UpdaterAnalyticsHandler :
    IEventHandler<UpdaterServiceNotInstalled>,
    IEventHandler<UpdateInstallFailed>,
    IEventHandler<UpdaterServiceInstallFailed>
{
    private readonly IDeveloperAnalytics _developerAnalytics;

    public UpdaterAnalyticsHandler(IDeveloperAnalytics developerAnalytics)
    {
        _developerAnalytics = developerAnalytics;
    }

    public Task Handle(UpdaterServiceNotInstalled notification, CancellationToken cancellationToken)
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent("Updater service not installed", LogLevel.Error);
        return Task.CompletedTask;
    }

    public Task Handle(UpdateInstallFailed message, CancellationToken token)
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent("Update installer failed", LogLevel.Error, message.ErrorCode);
        return Task.CompletedTask;
    }

    public Task Handle(UpdaterServiceInstallFailed notification, CancellationToken cancellationToken)
    {
        // The error text is appended after a fixed prefix, so an Error of "timeout" gives "Updater
        // install failed. timeout".
        _developerAnalytics.SendDeveloperAnalyticsEvent($"Updater install failed. {notification.Error}", LogLevel.Error, notification.Code);
        return Task.CompletedTask;
    }
}
