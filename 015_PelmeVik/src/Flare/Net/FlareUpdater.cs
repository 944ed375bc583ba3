using System;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Security.Policy;
using System.Threading.Tasks;
using Melranex.Common.Validation.FileSigning;
using Flare.Net.Internals;
using Flare.Net.Internals.Feed;
using Flare.Net.Internals.Storage;
using Flare.Net.Internals.Utility;

namespace Flare.Net;

/// <summary>
/// Public front over the internal pipeline; its three operations rethrow FlareException unchanged
/// and wrap any other failure in one.
/// </summary>
public class FlareUpdater
{
    private readonly SetupLauncher _setupLauncher;
    private readonly Internals.UpdateManager _updateManager;
    private readonly ReleaseHistoryDownloader _releaseHistoryDownloader;

    /// <summary>
    /// Creates a new instance of Flare
    /// </summary>
    /// <param name="feedUrl">Url to the releases xml</param>
    /// <param name="product">Used to generate the temporary safe location where setup and temporary files are saved</param>
    /// <param name="httpClient">It can be used to specify proxy configuration</param>
    public FlareUpdater(string feedUrl, string product, HttpClient httpClient)
        : this(feedUrl, product, () => IsolatedStorageFile.GetStore(
                IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, typeof(Url)),
            new SetupLauncher(), httpClient)
    {
    }

    /// <summary>
    /// Internally used for unit testing purposes
    /// </summary>
    internal FlareUpdater(string feedUrl, string product, SetupLauncher setupLauncher,
        Func<IsolatedStorageFile> isolatedStorageFactory) : this(feedUrl, product, isolatedStorageFactory,
        setupLauncher, new HttpClient {Timeout = TimeSpan.FromMinutes(5)})
    {
    }

    /// <summary>
    /// All internal parts share one HttpClient and one feed downloader.
    /// </summary>
    private FlareUpdater(string feedUrl, string product, Func<IsolatedStorageFile> isoStoreFactory,
        SetupLauncher setupLauncher, HttpClient httpClient)
    {
        Guard.NotEmpty(feedUrl, nameof(feedUrl));
        Guard.NotEmpty(product, nameof(product));
        Guard.NotNull(httpClient, nameof(httpClient));

        _setupLauncher = setupLauncher;
        var setupDownloader = new SetupDownloader(httpClient);
        var filePathBuilder = new SetupFilePathBuilder(product);
        var feedDownloader = new FeedDownloader(new FlareXmlFeedParser(), httpClient, feedUrl);
        var updateRepository = new UpdateRepository(new UpdatesStore(isoStoreFactory));
        var setupFileValidator = new SetupFileValidator();
        var updateFinder = new UpdateFinder();
        var updateDownloader = new UpdateDownloader(feedDownloader, updateFinder, filePathBuilder,
            setupDownloader, setupFileValidator);
        _updateManager = new Internals.UpdateManager(updateRepository, updateDownloader, setupFileValidator);
        _releaseHistoryDownloader = new ReleaseHistoryDownloader(feedDownloader);
    }

        /// <summary>
        /// Checks for updates for a specific release channel
        /// </summary>
        /// <param name="userVersion">Requesting user version, the updater will only try to find new versions</param>
        /// <param name="updateChannel">Channel to check, its named "default" if no value is specified</param>
        virtual public async Task<UpdateInfo> CheckForUpdate(Version userVersion, string updateChannel = "default")
        {
            // The "default" name is only used when callers omit the argument; an empty string
            // fails this guard.
            Guard.NotEmpty(updateChannel, nameof(updateChannel));

            try
            {
                return await _updateManager.FindNewestUpdate(updateChannel, userVersion);
            }
            catch (FlareException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FlareException("Failed to check for update.", ex);
            }
        }
        
        /// <summary>
        /// Downloads a new update
        /// </summary>
        /// <param name="certificateInfo">
        /// Records thumbprint, common name and uri which the downloaded file should be signed by
        /// </param>
        /// <param name="userVersion">Requesting user version, the updater will only try to find new versions</param>
        /// <param name="updateChannel">Channel to check, its named "default" if no value is specified</param>
        virtual public async Task<UpdateInfo> DownloadUpdateAsync(CertificateInfo certificateInfo, Version userVersion, string updateChannel = "default")
        {
            Guard.NotEmpty(updateChannel, nameof(updateChannel));

            try
            {
                // Passes the certificate down so the file can be checked against it during the
                // download.
                return await _updateManager.DownloadNewestUpdate(certificateInfo, updateChannel, userVersion);
            }
            catch (FlareException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FlareException("Failed to update.", ex);
            }
        }
        
        /// <summary>
        /// Applies a locally saved update since the last call to CheckForUpdate
        /// </summary>
        /// <param name="certificateInfo">
        /// Records thumbprint, common name and uri which the downloaded file should be signed by
        /// </param>
        /// <param name="updateChannel">Channel to check, its named "default" if no value is specified</param>
        /// <param name="shutdownCallback"> User defined callback method that will be invoked just after the setup process 
        /// has been started. It can be used to initiate a shutdown procedure in the host application. If the setup file 
        /// does not exist, the method returns false and the callback is not invoked. It is the callback's responsibility 
        /// to shut down the host application.
        /// </param>
        virtual public Task<bool> UpdateAsync(CertificateInfo certificateInfo, string updateChannel = "default", Action shutdownCallback = null)
        {
            Guard.NotEmpty(updateChannel, nameof(updateChannel));

            try
            {
                var updateInfo = _updateManager.GetStoredUpdate(updateChannel, certificateInfo);
                if (updateInfo != null)
                    return Task.FromResult(_setupLauncher.Start(updateInfo.SetupPath, updateInfo.Arguments, shutdownCallback));

                return Task.FromResult(false);
            }
            catch (FlareException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FlareException("Failed to update.", ex);
            }
        }
}
