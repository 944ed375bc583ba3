using System;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Updates;

namespace LorbeRel.Core.Interfaces.Updates
{
    /// <summary>
    /// Manages downloaded application updates and update process related to the main application.
    /// </summary>
    public interface IApplicationUpdateManager
    {
        /// <summary>
        /// Event, that is triggered when application is updated.
        /// </summary>
        event EventHandler ApplicationUpdated;

        /// <summary>
        /// Event, that is triggered when application requires update.
        /// </summary>
        event EventHandler<EventArgs<Update>> ApplicationUpdateNeeded;

        /// <summary>
        /// Event, that is triggered when application should be shut down.
        /// </summary>
        event EventHandler ApplicationShutdownRequested;

        /// <summary>
        /// Starts check for application updates.
        /// </summary>
        /// <param name="startedFromUpdate">Value used to indicate whether app was restarted due to an ongoing update.</param>
        Task Start(bool startedFromUpdate);

        /// <summary>
        /// Performs an application update.
        /// </summary>
        /// <returns><c>false</c> if update was not able to be performed or if update is already handled by installer.</returns>
        Task<bool> Update();

        /// <summary>
        /// Remind to update application later.
        /// </summary>
        void RemindLater();
    }
}
