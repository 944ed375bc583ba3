/*
 * The host calls these in update order. UpdatesFound and UpdatesReady return the product's reply,
 * and a null reply or a Cancel action stops the update.
 */
using System.Threading.Tasks;
using Flare.Net;
using Melranex.Communication.UpdateService.Data.Json;

namespace UpdaterWindowsService.Interfaces
{
    /// <summary>
    /// Tells one product about its update's progress.
    /// </summary>
    internal interface IProductNotifier
    {
        Task NoUpdatesFound();

        Task<UpdateFoundMessage?> UpdatesFound(UpdateInfo ui);

        Task<UpdateDownloadedMessage?> UpdatesReady(UpdateInfo ui);

        /// <summary>
        /// Of the calls that end an install, only AppShutdownRequired takes no exit code.
        /// </summary>
        Task UpdatesInstalled(UpdateInfo updateInfo, int exitCode);

        Task UpdatesFailedToInstall(UpdateInfo updateInfo, int exitCode);

        Task SystemRebootRequired(UpdateInfo updateInfo, int exitCode);

        Task AppShutdownRequired(UpdateInfo updateInfo);
    }
}
