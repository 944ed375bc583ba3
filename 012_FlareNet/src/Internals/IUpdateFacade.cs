using System;
using System.Threading.Tasks;
using Flare.Net.Internals.Utility;
using Melranex.Common.Validation.FileSigning;

namespace Flare.Net.Internals
{
    /// <summary>
    /// Update Facade interface. Used to interact with updates.
    /// </summary>
    internal interface IUpdateFacade
    {
        /// <summary>
        /// Get available update.
        /// </summary>
        /// <param name="updateChannel">Can be used to specify what update channel that should be used.</param>
        /// <param name="userVersion">The user's current application version.</param>
        /// <returns></returns>
        Task<Option<UpdateContainer>> GetUpdate(string updateChannel, Version userVersion);

        /// <summary>
        /// Download available update.
        /// </summary>
        /// <param name="updateChannel">Can be used to specify what update channel that should be used.</param>
        /// <param name="userVersion">The user's current application version.</param>
        /// <param name="update">The update to be downloaded.</param>
        /// <param name="certificateInfo">Certificate info to validate update file.</param>
        /// <returns></returns>
        Task<Option<string>> GetSetupFile(string updateChannel, Version userVersion, UpdateContainer update, CertificateInfo certificateInfo);
    }
}
