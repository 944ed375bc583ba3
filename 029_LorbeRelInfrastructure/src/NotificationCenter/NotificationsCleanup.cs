/*
 * Removes obsolete in-app notification rows through the repository on a schedule. The constructor
 * builds a periodic task from the notification center's duration provider. OnAfterStartup starts
 * it with an immediate first run, and Dispose ends it. Cleanup is the callback the task invokes on
 * every run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.PeriodicTasks;
using IAfterStartup = LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup;

namespace LorbeRel.Infrastructure.NotificationCenter;

/// <summary>
/// Drops obsolete in-app notifications from their database: once after startup and then on every
/// run of the notification center's periodic work.
/// </summary>
public class NotificationsCleanup : IAfterStartup, IDisposable
{
    private readonly IInAppNotificationRepository _inAppNotificationRepository;
    private readonly ILogger<NotificationsCleanup> _logger;
    private readonly IPeriodicTask _periodicTask;

    public NotificationsCleanup(
        IInAppNotificationRepository inAppNotificationRepository,
        INotificationCenterPeriodicTaskDurationProvider durationProvider,
        IPeriodicTaskFactory periodicTaskFactory,
        ILogger<NotificationsCleanup> logger)
    {
        _inAppNotificationRepository = inAppNotificationRepository;
        _logger = logger;
        // The period is read only once, here. Any later change in what the provider returns does
        // not affect an instance that already exists.
        _periodicTask = periodicTaskFactory.Create(durationProvider.GetPeriodicTaskDuration());
    }

    public Task OnAfterStartup()
    {
        _periodicTask.Start(Cleanup, startImmediately: true);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The drop runs synchronously and does not consult the token. Any exception from it is logged
    /// and swallowed, so nothing propagates to the periodic task, and the next run tries again.
    /// </summary>
    private Task Cleanup(CancellationToken ct)
    {
        try
        {
            _inAppNotificationRepository.DropObsoleteRows();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to drop obsolete in-app notifications");
        }

        return Task.CompletedTask;
    }

    public void Dispose() => _periodicTask.Dispose();
}
