/*
 * Adapts FlareUpdater to IApplicationUpdater, always using a single update channel, which is
 * "default" when none is given. Every method first or only calls into FlareUpdater with the
 * channel name. GetDownloadedUpdate only inspects, GetUpdate downloads when needed, and Update
 * installs. A FlareException is logged and turned into None, a failed Result or false, while any
 * other exception reaches the caller. Map keeps only the title and description of the update info.
 */
using System;
using System.Threading.Tasks;
using FlareNet.Core;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Logging;
using UpdateModel = LorbeRel.Core.Models.Updates.Update;
using FlareUpdateInfo = FlareNet.Core.UpdateInfo;
using Translations = LorbeRel.Resources.Properties.Translations;
using LogProvider = LorbeRel.Core.Abstract.Log.Logging.LogProvider;

namespace LorbeRel.Application.Core.Services.Updates
{
    public class ApplicationUpdater : IApplicationUpdater
    {
        private readonly FlareUpdater _flareUpdater;
        private readonly IUpdateChannel _updateChannel;

        public ApplicationUpdater(FlareUpdater flareUpdater)
            : this(flareUpdater, new UpdateChannel("default")) { }

        /// <summary>
        /// Logger for failures caught below.
        /// </summary>
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public ApplicationUpdater(FlareUpdater flareUpdater, IUpdateChannel updateChannel)
        {
            _flareUpdater = flareUpdater;
            _updateChannel = updateChannel;
        }

        public async Task<Option<UpdateModel>> GetDownloadedUpdate()
        {
            try
            {
                // Reports only an update that is already downloaded. An available update that has
                // not been downloaded yields None, and no download is started here.
                var updateInfo = await _flareUpdater.CheckForUpdate(_updateChannel.Name());
                return updateInfo.UpdateDownloaded
                    ? Option<UpdateModel>.Some(Map(updateInfo))
                    : Option<UpdateModel>.None;
            }
            catch (FlareException ex)
            {
                _log.Error("Failed to check if update downloaded", ex);
                return Option<UpdateModel>.None;
            }
        }

        public async Task<Result<UpdateModel>> GetUpdate()
        {
            try
            {
                var updateResponse = await _flareUpdater.CheckForUpdate(_updateChannel.Name());
                if (!updateResponse.UpdateAvailable)
                {
                    // This failure text is the translated "not available" message, so callers see
                    // it as a plain failure rather than an error.
                    return Result.Fail<UpdateModel>(Translations.UpdateIsNotAvailableText);
                }

                if (updateResponse.UpdateDownloaded)
                {
                    // The update is already downloaded, so it is returned without downloading it a
                    // second time.
                    return Result.Ok(Map(updateResponse));
                }

                // The update is available but not yet downloaded: it is fetched on the same
                // channel with fixed certificate details, and the info that comes back is mapped.
                return Result.Ok(Map(await _flareUpdater.DownloadUpdateAsync(new CertificateInfo("a4f97db7178d499cae99ae49eb24bdb3bf21977f", "Example Holdings Ltd", "1.3.6.1.4.1.4146.1.2"), _updateChannel.Name())));
            }
            catch (FlareException ex)
            {
                _log.Error("Failed to get update", ex);
                // The exception message becomes the failure text of the Result.
                return Result.Fail<UpdateModel>(ex.Message);
            }
        }

        public async Task<bool> Update(Action shutdownAction = null)
        {
            try
            {
                // shutdownAction is passed straight through and may be null, its default.
                return await _flareUpdater.UpdateAsync(new CertificateInfo("a4f97db7178d499cae99ae49eb24bdb3bf21977f", "Example Holdings Ltd", "1.3.6.1.4.1.4146.1.2"), _updateChannel.Name(), shutdownAction);
            }
            catch (FlareException ex)
            {
                _log.Error("Failed to install update", ex);
                // Returning false instead of throwing lets the update modal close itself.
                return false;
            }
        }

        private static UpdateModel Map(FlareUpdateInfo newestUpdate)
        {
            return new UpdateModel(newestUpdate.Title, newestUpdate.Description);
        }
    }
}
