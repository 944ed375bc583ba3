/*
 * Coordinates update lookup, download and local records. FindNewestUpdate reports whether the
 * newest release is available or already downloaded. DownloadNewestUpdate fetches and validates
 * its setup file and saves a record. GetStoredUpdate returns a channel's saved record if its file
 * passes validation. Feed and download work goes through the facade, and saved records go through
 * the repository.
 */
using System;
using System.Threading.Tasks;
using Melranex.Common.Validation.FileSigning;
using Flare.Net.Internals.Storage;
using Flare.Net.Internals.Utility;
#nullable enable
namespace Flare.Net.Internals
{
	internal class UpdateManager
	{
		private readonly UpdateRepository _updateRepository;

		private readonly IUpdateFacade _updateFacade;

		private readonly SetupFileValidator _setupFileValidator;

		public UpdateManager(UpdateRepository updateRepository, IUpdateFacade updateFacade, SetupFileValidator setupFileValidator)
		{
			_updateRepository = updateRepository;
			_updateFacade = updateFacade;
			_setupFileValidator = setupFileValidator;
		}

		public StoredUpdate? GetStoredUpdate(string updateChannel, CertificateInfo certificateInfo)
		{
			StoredUpdate storedUpdate = _updateRepository.Load(updateChannel);
			// The stored file is checked with length 0 and an empty hash plus the certificate
			// details; a failed check returns null.
			if (!_setupFileValidator.IsValid(storedUpdate.SetupPath, 0, string.Empty, certificateInfo, validateCertificateChain: true, validateCert: true))
			{
				return null;
			}
			return storedUpdate;
		}

		public async Task<UpdateInfo> DownloadNewestUpdate(CertificateInfo certificateInfo, string updateChannel, Version userVersion)
		{
			Option<UpdateContainer> updateOption = await _updateFacade.GetUpdate(updateChannel, userVersion);
			if (!updateOption.HasValue)
			{
				// Unlike in FindNewestUpdate, a missing update is an error here, and so is a setup
				// file that fails validation.
				throw new FlareException("Update is not found");
			}
			UpdateContainer value = updateOption.Value;
			Option<string> setupFileOption = await _updateFacade.GetSetupFile(updateChannel, userVersion, value, certificateInfo);
			if (!setupFileOption.HasValue)
			{
				throw new FlareException("Setup file is invalid");
			}
			// The record is saved only after validation succeeds, so the repository points only at
			// files that passed the check.
			SaveUpdateDetails(updateChannel, value, setupFileOption.Value);
			UpdateInfo result = UpdateInfo.CreateDownloadedUpdate(value.Type, value.Title, value.Description);
			result.Version = value.Version;
			result.FilePath = setupFileOption.Value;
			return result;
		}

		public async Task<UpdateInfo> FindNewestUpdate(string updateChannel, Version userVersion)
		{
			Option<UpdateContainer> updateOption = await _updateFacade.GetUpdate(updateChannel, userVersion);
			if (!updateOption.HasValue)
			{
				return UpdateInfo.CreateUnavailableUpdate();
			}
			UpdateInfo updateInfo;
			UpdateContainer value = updateOption.Value;
			StoredUpdate persistedUpdate = _updateRepository.Load(updateChannel);
			// The release counts as downloaded only if the saved record has exactly the same
			// version and its file still exists. An EmptyStoredUpdate never matches.
			if (persistedUpdate.IsVersionCompatible(value.Version) && IsSetupFilePersisted(persistedUpdate))
			{
				updateInfo = UpdateInfo.CreateDownloadedUpdate(value.Type, value.Title, value.Description);
				updateInfo.FilePath = persistedUpdate.SetupPath;
			}
			else
			{
				updateInfo = UpdateInfo.CreateAvailableUpdate(value.Type, value.Title, value.Description);
				// For an update not yet downloaded, FilePath carries the download URL instead of a
				// local path.
				updateInfo.FilePath = value.SetupUrl.ToString();
			}
			updateInfo.Version = value.Version;
			return updateInfo;
		}

		private void SaveUpdateDetails(string updateChannel, UpdateContainer update, string setupFile)
		{
			_updateRepository.Save(new StoredUpdate(update.Version, updateChannel, setupFile)
			{
				Description = update.Description,
				Title = update.Title,
				Type = update.Type,
				Arguments = update.Arguments
			});
		}

		/// <summary>
		/// Virtual so a subclass can replace the file-existence check.
		/// </summary>
		protected virtual bool IsSetupFilePersisted(StoredUpdate update)
		{
			return System.IO.File.Exists(update.SetupPath);
		}
	}
}
