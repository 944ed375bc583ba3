using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Updates;

namespace LorbeRel.Core.Interfaces.Updates
{
    /// <summary>
    /// Base update interface for updating applications.
    /// </summary>
    public interface IApplicationUpdater
    {
        /// <summary>
        /// Gets info about update.
        /// </summary>
        /// <returns>Update.</returns>
        Task<Result<Update>> GetUpdate();

        /// <summary>
        /// Updates application.
        /// </summary>
        /// <param name="shutdownAction">Action to perform to gracefully shut down the application.</param>
        /// <returns><c>false</c> if an error occured while updating, otherwise <c>true</c>.</returns>
        Task<bool> Update(Action shutdownAction = null);

        /// <summary>
        /// Gets the already downloaded application update, if there is one found.
        /// </summary>
        /// <returns>Possible downloaded update.</returns>
        Task<Option<Update>> GetDownloadedUpdate();
    }
}
