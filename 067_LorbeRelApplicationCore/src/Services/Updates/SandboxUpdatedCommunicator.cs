/*
 * Acts as an in-process event hub between the update flow and its listeners. Each public method
 * raises its matching event with the given arguments, and does nothing when no handler is
 * attached. Event argument objects reach handlers as-is, so a handler can write a result back.
 * SandboxUpdater does this by setting InstallUpdate on UpdateFound.
 */
using System;
using Melranex.Common.Classes;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.Core.Services.Updates
{
    public class SandboxUpdatedCommunicator : ISandboxUpdaterCommunicator<UpdateEventArgs>
    {
        /// <summary>
        /// LookForUpdates raises this event, and its string argument is the channel to check.
        /// </summary>
        public event EventHandler<string> UpdateCheckRequested;

        public event EventHandler<UpdateEventArgs> UpdateDownloaded;

        public event EventHandler FoundNoUpdates;

        public event EventHandler<UpdateEventArgs> UpdateFound;

        public event EventHandler InstalledUpdates;

        public event EventHandler UpdateRebootRequested;

        public event EventHandler<UpdateEventArgs> AppShutdownRequested;

        public event EventHandler UpdateInstallationCancelled;

        public void LookForUpdates(string channelToCheck)
        {
            UpdateCheckRequested?.Invoke(this, channelToCheck);
        }

        public void RaiseUpdateDownloaded(UpdateEventArgs args)
        {
            UpdateDownloaded?.Invoke(this, args);
        }

        public void RaiseFoundNoUpdates()
        {
            FoundNoUpdates?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseUpdateFound(UpdateEventArgs e)
        {
            UpdateFound?.Invoke(this, e);
        }

        public void RaiseInstalledUpdates()
        {
            InstalledUpdates?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseUpdateRebootRequired()
        {
            // The event raised here is UpdateRebootRequested, whose name differs from this
            // method's name.
            UpdateRebootRequested?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseAppShutdownRequested(UpdateEventArgs args)
        {
            AppShutdownRequested?.Invoke(this, args);
        }

        public void RaiseUpdateInstallationCancelled()
        {
            UpdateInstallationCancelled?.Invoke(this, EventArgs.Empty);
        }
    }
}
