/*
 * Implements the update facade over the network. GetUpdate downloads and parses the feed and asks
 * UpdateFinder for a release. GetSetupFile downloads the chosen release's setup file and validates
 * it.
 */
using System.Threading.Tasks;
using Melranex.Common.Validation.FileSigning;
using Flare.Net.Internals.Feed;
using Flare.Net.Internals.Utility;
#nullable enable
namespace Flare.Net.Internals
{
	internal class UpdateDownloader : IUpdateFacade
	{
		private readonly FeedDownloader _feedDownloader;

		private readonly UpdateFinder _updateFinder;

		private readonly SetupFilePathBuilder _setupFilePathBuilder;

		private readonly SetupDownloader _setupDownloader;

		private readonly SetupFileValidator _setupFileValidator;

		public UpdateDownloader(FeedDownloader feedDownloader, UpdateFinder updateFinder, SetupFilePathBuilder setupFilePathBuilder, SetupDownloader setupDownloader, SetupFileValidator setupFileValidator)
		{
			_feedDownloader = feedDownloader;
			_updateFinder = updateFinder;
			_setupFilePathBuilder = setupFilePathBuilder;
			_setupDownloader = setupDownloader;
			_setupFileValidator = setupFileValidator;
		}

		public async Task<Option<UpdateContainer>> GetUpdate(string updateChannel, System.Version userVersion)
		{
			var feed = await _feedDownloader.DownloadAsync();
			// The feed is fetched on every call, and the running OS version drives the minimum OS
			// filter.
			return _updateFinder.Find(feed, updateChannel, userVersion, System.Environment.OSVersion.Version);
		}

		public async Task<Option<string>> GetSetupFile(string updateChannel, System.Version userVersion, UpdateContainer update, CertificateInfo certificateInfo)
		{
			string setupFilePath = _setupFilePathBuilder.Build(updateChannel, userVersion);
			await _setupDownloader.DownloadAsync(update.SetupUrl, setupFilePath);
			// The file is checked against the length and hash from the feed plus the certificate
			// details, with certificate and chain validation turned on.
			if (!_setupFileValidator.IsValid(setupFilePath, update.SetupFileLenght, update.SetupFileHash, certificateInfo, validateCertificateChain: true, validateCert: true))
			{
			    // A failed check returns no value rather than throwing; UpdateManager turns that
			    // into an exception.
			    return Option<string>.None;
			}
			return Option<string>.Some(setupFilePath);
		}
	}
}
