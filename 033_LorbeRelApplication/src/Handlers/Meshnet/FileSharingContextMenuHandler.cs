/*
 * Four event handlers funnel into one Refresh that rebuilds the menu from scratch each time. Only
 * the Meshnet state event changes the cached on/off flag; the other three just trigger a
 * recompute. Refresh runs under a one-slot semaphore, so overlapping events apply their delete or
 * reset one after another rather than interleaving. Failures inside Refresh are logged and
 * swallowed, so every handler's task completes normally even when the menu update fails.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.UIServices.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.Handlers.Meshnet;

/// <summary>
/// Keeps the Explorer "Send with Meshnet" menu in step with the app: it lists the linked devices
/// while Meshnet is on, file sharing is available and the user left the context menu setting on;
/// otherwise the menu is removed.
/// </summary>
public class FileSharingContextMenuHandler :
    IEventHandler<MeshnetStateChanged>,
    IEventHandler<MeshnetPeersUpdated>,
    IEventHandler<FileSharingEnabledChanged>,
    IEventHandler<MeshnetWindowsContextMenuEnabledChanged>
{
    private readonly IFileSharingContextMenu _contextMenu;
    private readonly IMeshnetDeviceRepository _deviceRepository;
    private readonly IMeshnetAvailabilityChecker _availabilityChecker;
    private readonly IAppSettingsManager _settings;
    private readonly ILogger<FileSharingContextMenuHandler> _logger;
    /// <summary>
    /// One-slot semaphore: at most one Refresh touches the menu at a time, and later callers wait
    /// their turn.
    /// </summary>
    private readonly SemaphoreSlim _lock = new(1, 1);
    /// <summary>
    /// Last settled Meshnet state. It starts false, so the menu stays removed until an On state
    /// arrives.
    /// </summary>
    private bool _isMeshnetOn;

    public FileSharingContextMenuHandler(
        IFileSharingContextMenu contextMenu,
        IMeshnetDeviceRepository deviceRepository,
        IMeshnetAvailabilityChecker availabilityChecker,
        IAppSettingsManager settings,
        ILogger<FileSharingContextMenuHandler> logger)
    {
        _contextMenu = contextMenu;
        _deviceRepository = deviceRepository;
        _availabilityChecker = availabilityChecker;
        _settings = settings;
        _logger = logger;
    }

    public Task Handle(MeshnetStateChanged message, CancellationToken ct)
    {
        // Transition states leave the menu as it is until Meshnet is settled on or off.
        if (message.State is MeshnetState.On or MeshnetState.Off)
        {
            _isMeshnetOn = message.State == MeshnetState.On;
            return Refresh(ct);
        }

        return Task.CompletedTask;
    }

    public Task Handle(MeshnetPeersUpdated message, CancellationToken ct) => Refresh(ct);

    public Task Handle(FileSharingEnabledChanged message, CancellationToken ct) => Refresh(ct);

    public Task Handle(MeshnetWindowsContextMenuEnabledChanged message, CancellationToken ct) => Refresh(ct);

    private async Task Refresh(CancellationToken ct)
    {
        // The wait happens before the try, so a cancellation while waiting throws to the caller
        // without releasing a slot it never acquired.
        await _lock.WaitAsync(ct);
        try
        {
            // All three conditions must hold, and && short-circuits: with Meshnet off, neither the
            // settings nor the availability check is read. For example, Meshnet on and the setting
            // on but file sharing unavailable gives false, and the menu is deleted.
            var isEnabled = _isMeshnetOn &&
                            _settings.Get().IsMeshnetWindowsContextMenuEnabled &&
                            _availabilityChecker.IsFileSharingAvailable();

            if (!isEnabled)
            {
                await _contextMenu.DeleteAll();
                return;
            }

            // The false argument goes to the repository unchanged. A null device result becomes an
            // empty array and a null process path an empty string, so ResetContextMenu always
            // receives non-null values.
            var devices = await _deviceRepository.GetDevices(false);
            await _contextMenu.ResetContextMenu(devices ?? Array.Empty<MeshnetDevice>(), Environment.ProcessPath ?? string.Empty);
        }
        catch (Exception ex)
        {
            // Logged and not rethrown, so the returned task completes normally, and the menu keeps
            // whatever state the failed step left.
            _logger.LogError(ex, "Failed to refresh the file sharing context menu");
        }
        finally
        {
            // Released in finally, so the next waiting Refresh runs even after an exception.
            _lock.Release();
        }
    }
}
