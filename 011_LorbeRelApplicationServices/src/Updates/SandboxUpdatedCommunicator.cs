/*
 * Relays sandbox update lifecycle signals as events. LookForUpdates raises a check request
 * carrying the channel, and each Raise method fires one matching event, doing nothing when no
 * handler is attached. Handlers run synchronously on the caller's thread. The raiser therefore
 * sees any change a handler makes to the shared args object, such as InstallUpdate set by an
 * UpdateFound handler.
 */
using System;
using LorbeRel.Application.Services.Updates.Models;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.Services.Updates;

public class SandboxUpdatedCommunicator : ISandboxUpdaterCommunicator<SandboxUpdateEventArgs>
{
    public event EventHandler<string>? UpdateCheckRequested;
    public event EventHandler<SandboxUpdateEventArgs>? UpdateDownloaded;
    public event EventHandler? FoundNoUpdates;
    public event EventHandler<SandboxUpdateEventArgs>? UpdateFound;
    public event EventHandler? InstalledUpdates;
    public event EventHandler? UpdateRebootRequested;
    public event EventHandler<SandboxUpdateEventArgs>? AppShutdownRequested;
    public event EventHandler? UpdateInstallationCancelled;

    public void LookForUpdates(string channelToCheck)
    {
        UpdateCheckRequested?.Invoke(this, channelToCheck);
    }

    public void RaiseUpdateDownloaded(SandboxUpdateEventArgs args)
    {
        UpdateDownloaded?.Invoke(this, args);
    }

    public void RaiseFoundNoUpdates()
    {
        FoundNoUpdates?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Read e.InstallUpdate after this returns to learn the handlers' answer, since they write it
    /// in place.
    /// </summary>
    public void RaiseUpdateFound(SandboxUpdateEventArgs e)
    {
        UpdateFound?.Invoke(this, e);
    }

    public void RaiseInstalledUpdates()
    {
        InstalledUpdates?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Fires UpdateRebootRequested.
    /// </summary>
    public void RaiseUpdateRebootRequired()
    {
        UpdateRebootRequested?.Invoke(this, EventArgs.Empty);
    }

    public void RaiseAppShutdownRequested(SandboxUpdateEventArgs args)
    {
        AppShutdownRequested?.Invoke(this, args);
    }

    public void RaiseUpdateInstallationCancelled()
    {
        UpdateInstallationCancelled?.Invoke(this, EventArgs.Empty);
    }
}
