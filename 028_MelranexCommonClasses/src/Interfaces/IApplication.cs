using System;
using Melranex.Common.Classes;

namespace Melranex.Common.Interfaces
{
    /// <summary>
    /// An application run by an updating host, which tells it about updates and asks it to stop.
    /// </summary>
    public interface IApplication
    {
        int Terminate();
        void UpdateDownloaded(UpdateEventArgs updateEventArgs);
        void NoUpdatesFound();
        void UpdateFound(UpdateEventArgs updateEventArgs);
        void UpdateInstalled();
        void UpdateRequiresReboot();
        void UpdateRequiresAppShutdown(UpdateInfo e);
        void UpdateCancelled();
        event EventHandler<AppReadyEventArgs> AppReady;
        event EventHandler<CheckForUpdatesEventArgs> CheckForUpdates;
        event EventHandler RequestRestart;
        Version AppVersion { get; }
    }
}
