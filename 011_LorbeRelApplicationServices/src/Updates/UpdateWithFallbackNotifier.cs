/*
 * Turns update notifications into UI messages and log entries, gated by source and by whether the
 * background updater service is flagged as not responding. Most methods call ShouldNotify first.
 * Background-service notifications are dropped, unknown sources throw ArgumentOutOfRangeException,
 * and sandbox notifications pass only while the flag is set. ServiceNotResponding and
 * ServiceResponded set that flag, which is static and therefore shared by every instance.
 * RebootRequested is the one method that skips the check and only logs.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Interfaces.InAppNotifications;

namespace LorbeRel.Application.Services.Updates;

[Obsolete("Only here to provide fallback in case updater service is not functioning or disabled")]
public class UpdateWithFallbackNotifier : IAppUpdateNotifier, IUpdateServiceStatusNotifier
{
    private readonly IEventFacade _eventFacade;
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IAppSettingsManager _settingsManager;
    private readonly ILogger<UpdateWithFallbackNotifier> _logger;

    public UpdateWithFallbackNotifier(IEventFacade eventFacade, IInAppNotificationService inAppNotificationService,
        IAppSettingsManager settingsManager, ILogger<UpdateWithFallbackNotifier> logger)
    {
        _eventFacade = eventFacade;
        _inAppNotificationService = inAppNotificationService;
        _settingsManager = settingsManager;
        _logger = logger;
    }

    public async Task NoUpdatesFound(UpdateNotificationSource source)
    {
        if (await ShouldNotify(source))
        {
            _logger.LogInformation("Update check. No update found! Source: {Source}", source);
            await _eventFacade.PublishOnUIThreadAsync(new FoundNoUpdate());
        }
    }

    /// <summary>
    /// Returns whether the UpdateFound message was published; SandboxUpdater stores this as
    /// InstallUpdate. Example: a sandbox source with the flag still false publishes nothing and
    /// returns false.
    /// </summary>
    public async Task<bool> UpdateFound(UpdateNotificationSource source, string title, string description, string path)
    {
        if (await ShouldNotify(source))
        {
            _logger.LogInformation("Update check. Update found! Source: {Source}", source);
            await _eventFacade.PublishOnUIThreadAsync(new LorbeRel.Core.Messages.Updates.UpdateFound(title, description, path));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Logs for any source, including BackgroundService, and publishes nothing.
    /// </summary>
    public void RebootRequested(UpdateNotificationSource source)
    {
        _logger.LogInformation("Update check. Update requested system reboot! Source: {Source}", source);
    }

    public async Task AppShutdownRequested(UpdateNotificationSource source, string path)
    {
        if (await ShouldNotify(source))
        {
            _logger.LogInformation("Update check. Update requested app shutdown!Source: {Source}", source);
            await _eventFacade.PublishOnUIThreadAsync(new MandatoryUpdateRestart(path));
        }
    }

    public async Task UpdateCanceled(UpdateNotificationSource source)
    {
        if (await ShouldNotify(source))
        {
            _logger.LogInformation("Update check. Update cancelled. Source: {Source}", source);
            // The UpdateLater message carries the caller's source rather than a fixed one.
            await _eventFacade.PublishOnUIThreadAsync(new UpdateLater(source));
        }
    }

    /// <summary>
    /// Only logs, even when notification is allowed; no message is published.
    /// </summary>
    public async Task UpdateInstalled(UpdateNotificationSource source)
    {
        if (await ShouldNotify(source))
        {
            _logger.LogInformation("Update check. Update was installed! Source: {Source}", source);
        }
    }

    public async Task UpdateDownloaded(UpdateNotificationSource source, string title, string description,
        string? path, string version)
    {
        // A null path is forwarded as is. The version string is not included in the published
        // message.
        if (await ShouldNotify(source))
        {
            await _eventFacade.PublishOnUIThreadAsync(new LorbeRel.Core.Messages.Updates.UpdateDownloaded(title, description,
                path, source));
        }
    }

    /// <summary>
    /// Static, so the lock and flag are shared across all instances. The flag starts false, so
    /// sandbox notifications stay suppressed until ServiceNotResponding is called.
    /// </summary>
    private static readonly object _lock = new();
    private static bool _updaterServiceNotResponding;

    /// <summary>
    /// Writes go through the lock; reads return the field directly.
    /// </summary>
    private static bool UpdaterServiceNotResponding
    {
        get => _updaterServiceNotResponding;
        set
        {
            lock (_lock)
            {
                _updaterServiceNotResponding = value;
            }
        }
    }

    public void ServiceNotResponding() => UpdaterServiceNotResponding = true;

    public void ServiceResponded() => UpdaterServiceNotResponding = false;

    /// <summary>
    /// Example: a Sandbox source resolves to the shared flag, while BackgroundService resolves to
    /// false without reading it.
    /// </summary>
    private async Task<bool> ShouldNotify(UpdateNotificationSource source)
    {
        return source switch
        {
            UpdateNotificationSource.Sandbox => await ShouldNotifyFromSandbox(),
            UpdateNotificationSource.BackgroundService => false,
            _ => throw new ArgumentOutOfRangeException(nameof(source), source, null)
        };
    }

    /// <summary>
    /// Example: after ServiceNotResponding this returns true, and after a later ServiceResponded it
    /// returns false.
    /// </summary>
    private async Task<bool> ShouldNotifyFromSandbox()
    {
        return UpdaterServiceNotResponding;
    }
}
