/*
 * Declares awaitable callbacks that report update progress to the user, each tagged with the
 * source that raised it. Only UpdateFound returns a value, a bool, and RebootRequested is the only
 * member that cannot be awaited. UpdateDownloaded alone also carries a version string.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Updates.Models;

namespace LorbeRel.Core.Interfaces.Updates
{
    /// <summary>
    /// Communicates updates status changes to user
    /// </summary>
    [Obsolete("Only here to provide fallback in case updater service is not functioning or disabled")]
    public interface IAppUpdateNotifier
    {
        Task NoUpdatesFound(UpdateNotificationSource source);
        /// <summary>
        /// The bool goes back to the caller, but the interface itself gives true and false no
        /// meaning; implementations decide it.
        /// </summary>
        Task<bool> UpdateFound(UpdateNotificationSource source, string title, string description, string path);
        void RebootRequested(UpdateNotificationSource updateNotificationSource);
        Task AppShutdownRequested(UpdateNotificationSource source, string path);
        Task UpdateCanceled(UpdateNotificationSource source);
        Task UpdateInstalled(UpdateNotificationSource source);
        Task UpdateDownloaded(UpdateNotificationSource source, string title, string description, string path, string version);
    }
}
