using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Threading;
using Melranex.Common.Classes;
using Melranex.Common.Interfaces;
using Melranex.Common.Logging;
using Melranex.Common.Remoting;
using Melranex.Common.Validation.FileSigning;
using Melranex.Common.Validation.FileSigning.Enums;
using Flare.Net;
using PelmeVik.Utils;
using PelmeVik.Web.Http;
using UpdateInfo = Melranex.Common.Classes.UpdateInfo;

namespace PelmeVik;

/// <summary>
/// Runs one background check-download-install loop and reports each stage through events; the host
/// decides at UpdateFound and UpdateDownloaded whether to go on.
/// </summary>
public class UpdateManager : SingletonMarshalByRefObject, IUpdateManager
{
    private const string LogFileNameFormat = "updater-${shortdate}.log";
    private const int RandomSubfolderNameLength = 8;

    private readonly LogService _log;
    private readonly Dispatcher _dispatcher;
    private readonly FlareUpdater _updater;

    private Task _updaterTask;

    private readonly int _initialDelay;
    private readonly int _delayBetweenChecks;

    private readonly string _feedUrl;
    private readonly string _updateChannel;

    private string _productName;
    private Version _currentAppVersion;

    /// <summary>
    /// Expected signer of the installer, checked both during download and again just before launch.
    /// </summary>
    private readonly Certification _cert;
    /// <summary>
    /// Held open with read-only sharing from download until install so the verified installer
    /// cannot be rewritten or deleted in between.
    /// </summary>
    private FileStream _fileLock;

    // The following properties are shared between main thread and background updater thread.  
    // All access to them must be locked.  You cannot just replace these with plain values but must 
    // make sure that all read access is done through Get() methods and write access through Set().  
    // Note that operations like ++ or -- are read followed by write, so they are not atomical and 
    // locking is required too.  
    private readonly Lockable<bool> _isForcedCheck;
    private readonly Lockable<bool> _isTerminated;
    private readonly Lockable<bool> _breakWait;
    private readonly Lockable<string> _forcedCheckUpdateChannel;

    public event EventHandler<UpdateEventArgs> UpdateDownloaded;
    public event EventHandler<UpdateEventArgs> UpdateFound;
    public event EventHandler NoUpdatesFound;

    public event EventHandler<FileSignatureCheckEventArgs> FileSignatureCheckRequired;
    public event EventHandler<UpdateManagerFinishedEventArgs> UpdateManagerFinished;
    public event EventHandler<UpdateInfo> AppShutdownRequired;

    public UpdateManager(
        int initialDelay,
        int delayBetweenChecks,
        string logPath,
        string feedUrl,
        string channel,
        string appName,
        Certification cert,
        IDnsResolver dnsResolver,
        Version appVersion)
    {
        // With no log path, _log stays null, so every log call below goes through ?. or Info().
        if (!string.IsNullOrEmpty(logPath))
        {
            _log = new LogService(logPath, LogFileNameFormat);
        }

        Info(string.Format("Initializing {0}; iDelay: {1}, cDelay: {2}.", typeof(UpdateManager).Name, initialDelay, delayBetweenChecks));

        // Force TLS 1.2+.  The update server does not support SSL3.
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

        _initialDelay = initialDelay;
        _delayBetweenChecks = delayBetweenChecks;
        _feedUrl = feedUrl;
        _updateChannel = channel;
        _productName = appName;
        _cert = cert;

        // Replaces the shared static HttpClient, so every Http.Client user in the process gets
        // this resolver and user agent.
        Http.Configure(dnsResolver, appName, appVersion);

        _updater = new FlareUpdater(_feedUrl, _productName, Http.Client);
        _isTerminated = new Lockable<bool>(false);
        _isForcedCheck = new Lockable<bool>(false);
        _forcedCheckUpdateChannel = new Lockable<string>(null);
        _breakWait = new Lockable<bool>(false);

        // Captures the dispatcher of the constructing thread; build this object on the UI thread
        // if that dispatcher is to be used.
        _dispatcher = Dispatcher.CurrentDispatcher;
    }

    #region IUpdateManager

    public void Run(string productName, Version currentAppVersion)
    {
        // A second Run while a loop is still active is ignored, so product name and version stay
        // those of the running loop.
        if (_updaterTask != null && !_updaterTask.IsCompleted && !_updaterTask.IsCanceled)
            return;

        Info(string.Format("Running update check. Current app version: {0}/{1}", productName, currentAppVersion));
        _productName = productName;
        _currentAppVersion = currentAppVersion;
        // Events raised by the loop fire on a thread-pool thread, not the caller's thread.
        _updaterTask = Task.Run(async () => { await RunAsync(); });
    }

    public void Stop()
    {
        _isTerminated.Set(true);
    }

    /// <summary>
    /// An empty channel keeps the configured channel; the forced flag also makes a "no updates"
    /// result raise NoUpdatesFound.
    /// </summary>
    public void CheckForUpdates(string channelToCheck = "")
    {
        Info("Received request to check for updates.");
        if (!string.IsNullOrEmpty(channelToCheck))
        {
            Info("Forced update check with specified channel: " + channelToCheck + ".");
        }

        _isForcedCheck.Set(true);
        _forcedCheckUpdateChannel.Set(channelToCheck);
        // Cuts the current wait short so the forced check runs within about one second.
        BreakWait();
    }
    #endregion

    private void OnUpdateDownloaded(UpdateEventArgs args)
    {
        UpdateDownloaded?.Invoke(this, args);
    }

    private void OnUpdateFound(UpdateEventArgs args)
    {
        UpdateFound?.Invoke(this, args);
    }

    private void OnAppShutdownRequired(UpdateInfo args)
    {
        AppShutdownRequired?.Invoke(this, args);
    }

    private void OnNoUpdatesFound()
    {
        NoUpdatesFound?.Invoke(this, EventArgs.Empty);
    }

    private void OnUpdateManagerFinished(int exitCode)
    {
        UpdateManagerFinished?.Invoke(this, new UpdateManagerFinishedEventArgs(exitCode));
    }

    /// <summary>
    /// Any exception, including FlareException from check or download, ends the loop and reports -2
    /// through UpdateManagerFinished.
    /// </summary>
    private async Task RunAsync()
    {
        try
        {
            await CleanOldSetups();
            await RunUpdater();
        }
        catch (Exception ex)
        {
            _log?.Error("Error while running updates check:", ex);
            OnUpdateManagerFinished(-2);
        }
    }

    /// <summary>
    /// Deletes only "channel-*" and "default" folders under Updates; other channel folders are left
    /// in place. Failures never stop the update run.
    /// </summary>
    private Task CleanOldSetups()
    {
        try
        {
            var applicationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _productName, "Updates");

            if (!Directory.Exists(applicationPath))
                return Task.CompletedTask;

            var channelFolders = Directory.GetDirectories(applicationPath, "channel-*");
            var defaultFolder = Directory.GetDirectories(applicationPath, "default");

            var folders = channelFolders.Concat(defaultFolder);

            foreach (var folder in folders)
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (Exception)
                {
                    // Do not log this as an exception, as it should not affect updater run 
                }
        }
        catch (Exception)
        {
            _log?.Error("Error while deleting old setups");
            // Do not log this as an exception, as it should not effect updater run
        }

        return Task.CompletedTask;
    }

    // WARNING: Do not change the contents of this method unless you are absolutely sure you 
    // know the consequences.  It has a number of conditionals that signal different return 
    // codes to the calling logic.  These are:
    // 
    //  -2 : something bad happened, fatal error
    //  -1 : Termination signal has been detected and process should exit gracefully
    //  200 : Done installing updates (updater has installed updates and main process should exit)
    //  All other codes are passed on from the installer.
    // 
    // It should also be observed the apparent duplication of the calls to OnUpdateManagerFinished.  
    // Please note that since this function runs asynchronously, the events are the way to notify 
    // their respective consumers to perform common processing logic (such as display helpful user 
    // information in case things do not go as planned).  Each event handler needs to be multi-cast 
    // mindful as events can be consumed by several subscribers.

    private async Task RunUpdater()
    {
        // Seconds; the first pass waits the initial delay, later passes wait the interval between
        // checks.
        int nextCheckDelay = _initialDelay;
        Flare.Net.UpdateInfo newUpdateInfo = null;

        // use this to not download the same update twice
        // if the previous check returned a valid updateinfo then we should use that unless the
        // version has changed
        Flare.Net.UpdateInfo lockedUpdateInfo = null;
        bool installUpdate = false;
        int result;

        // Checked once per pass, so a Stop during check or download takes effect only at the next
        // wait or loop test.
        while (!_isTerminated)
        {
            // Perform update check.
            //(1)Perform initial delay if this is the first iteration, (2)Use delay between previous and 
            // next check if this is not the first iteration, or (3)Check for updates immediately if user 
            // has explicitly requested it
            await WaitSeconds(nextCheckDelay);

            // After the first iteration, use the delay between updates check
            nextCheckDelay = _delayBetweenChecks;

            // Only use the forced channel on the first forced check
            string updateChannel = (_isForcedCheck && !string.IsNullOrEmpty(_forcedCheckUpdateChannel?.Get()))
                ? _forcedCheckUpdateChannel
                : _updateChannel;
            // Cleared right after reading so a forced channel applies to one check only.
            _forcedCheckUpdateChannel?.Set(String.Empty);

            // Throws FlareException on failure, which leaves the loop through RunAsync with -2.
            newUpdateInfo = await _updater.CheckForUpdate(_currentAppVersion, updateChannel);

            if (!newUpdateInfo.UpdateAvailable)
            {
                // Notify if there were no useful results from forced-by-User check; otherwise, 
                // there's no need to notify
                if (_isForcedCheck)
                {
                    OnNoUpdatesFound();
                }

                _isForcedCheck.Set(false);
            }
            else
            {
                Info(string.Format("New update found: {0}; current version: {1}", newUpdateInfo.Version, _currentAppVersion));
                // At this point, we have found downloadable updates, give client application an 
                // opportunity to refuse update and/or interrupt the updates check process.
                var updateFoundEvent = new UpdateEventArgs(new UpdateInfo(
                    newUpdateInfo.Version,
                    newUpdateInfo.FilePath,
                    newUpdateInfo.Title,
                    newUpdateInfo.Description), true);
                // Handlers run synchronously; the loop reads InstallUpdate only after all of them
                // return.
                OnUpdateFound(updateFoundEvent);

                // If client application indicated that updates should not be downloaded then we will 
                // be terminating immediately.
                if (!updateFoundEvent.InstallUpdate)
                {
                    Info("Update refused by app");
                    // Returns without raising UpdateManagerFinished, unlike the other exits.
                    return;
                }

                _isForcedCheck.Set(false);

                Info("Starting to download update");
                // Download updates.
                if (lockedUpdateInfo == null || lockedUpdateInfo.Version != newUpdateInfo.Version)
                {
                    _fileLock?.Close();
                    // changing the version of the app while its in the update state
                    // will force it to redownload the latest version
                    lockedUpdateInfo = await _updater.DownloadUpdateAsync(
                        new CertificateInfo(
                            _cert.CertificateThumbprint,
                            _cert.CertificateName,
                            _cert.IssuerOid),
                        _currentAppVersion,
                        updateChannel);
                    // Throws if the file is gone; its path comes from the download, not from
                    // newUpdateInfo.
                    _fileLock = File.Open(lockedUpdateInfo.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }

                Info("Update file download finished");
                if (newUpdateInfo != null)
                {
                    // As file has been downloaded, notify application of this fact and give client application 
                    // a final opportunity to refuse installing the update package locally.
                    var updateDownloadedEvent = new UpdateEventArgs(new UpdateInfo(
                        lockedUpdateInfo.Version,
                        lockedUpdateInfo.FilePath,
                        lockedUpdateInfo.Title,
                        lockedUpdateInfo.Description), false);
                    OnUpdateDownloaded(updateDownloadedEvent);

                    // The update response from the client can be to reject it or to start the installation.
                    // If the client did indeed allow the update then we will proceed to invoke the installer.
                    if (updateDownloadedEvent.InstallUpdate)
                    {
                        installUpdate = true;
                        break;
                    }
                }
            }
        } // while

        if (!installUpdate)
        {
            Info("Updater terminating");
            return;
        }

        // Termination is read again here, since Stop may come after the loop has been left.
        result = _isTerminated ? -1 : 0;

        // If no termination event has been detected, pass down known setup exe location and let installer logic do its thing.
        if (!_isTerminated)
        {
            // Passes the path of the file that was downloaded and locked, which is
            // lockedUpdateInfo.FilePath.
            result = InstallUpdates(lockedUpdateInfo.FilePath);
        }

        // 200 comes straight from the installer's exit code, because HandleInnoExitCode passes it
        // through unchanged.
        if (result == 200)
        {
            OnAppShutdownRequired(
                new UpdateInfo(
                    newUpdateInfo.Version,
                    newUpdateInfo.FilePath,
                    newUpdateInfo.Title,
                    newUpdateInfo.Description));
        }

        OnUpdateManagerFinished(result);
    }

    /// <summary>
    /// Both the host's check (through the event) and the certificate match must pass. With no
    /// subscriber the result stays at its default, so installs go ahead only when a handler sets
    /// it.
    /// </summary>
    private bool VerifyFileSignature(string fileName)
    {
        var args = new FileSignatureCheckEventArgs(fileName);
        FileSignatureCheckRequired?.Invoke(this, args);

        if (args.VerificationResult !=
            FileSignatureVerificationResult.ValidFileSignature_AllMelranexLockSigned_IssuedBySalesforce)
        {
            return false;
        }

        return FileSigningValidator.IsValidSigning(fileName, new CertificateInfo(
            _cert.CertificateThumbprint,
            _cert.CertificateName,
            _cert.IssuerOid));
    }

    /// <summary>
    /// Invokes setup executable to update Client itself to new vesrion
    /// </summary>
    /// <param name="updatesExe">Path to an Inno (setup) executable file that was downloaded by this updater.</param>
    private int InstallUpdates(string updatesExe)
    {
        // Returns -3 for a failed signature, -2 when the installer cannot be launched, otherwise
        // the mapped exit code.
        try
        {
            Info("Installing updates from " + updatesExe + ".");
            if (!VerifyFileSignature(updatesExe))
            {
                _log?.Error("Installer package verification error, aborting.");
                return -3;
            }

            string installationFolder = GetBaseExecutablePath();
            if (string.IsNullOrEmpty(installationFolder))
            {
                _log?.Error("Base execution path could not be obtained.");
                return -2;
            }

            // Blocks this thread until setup ends. /DIR points at the running executable's folder,
            // so the app is updated in place.
            Process process = Process.Start(updatesExe,
                $"/VERYSILENT /SUPPRESSMSGBOXES /NOCLOSEAPPLICATIONS /NOFORCECLOSEAPPLICATIONS /NOCANCEL /NORESTART "
                + $"/RESTARTEXITCODE={3010} /DIR=\"{installationFolder}\" /BGUPDATE=true");

            if (process == null)
            {
                _log?.Error("Failed to launch installer.");
                return -2;
            }

            process.WaitForExit();
            int exitCode = process.ExitCode;

            Info($"Installer returned code {exitCode}.");

            exitCode = HandleInnoExitCode(exitCode);

            // The lock must be released before the installer file is deleted below.
            _fileLock.Close();
            _fileLock = null;
            if (exitCode != 200)
            {
                // Kept on 200 so it is still there for the AppShutdownRequired handlers.
                DeleteTempFile(updatesExe);
            }

            return exitCode;
        }
        finally
        {
            if (_fileLock != null)
            {
                _fileLock.Close();
            }
        }
    }

    /// <summary>
    /// Maps setup exit codes: 1, 3, 7 and 8 become -2, 2 becomes -5, all others pass through
    /// unchanged.
    /// </summary>
    private int HandleInnoExitCode(int exitCode)
    {
        int result = exitCode;

        // 3010 indicates the setup wants to restart the system at the end of install.
        switch (exitCode)
        {
            case 1:
            case 3:
                {
                    result = -2;
                    break;
                }
            case 7:
            case 8:
                {
                    result = -2;
                    break;
                }
            case 2:
                {
                    result = -5;
                    break;
                }

            case 0: // Normal, successful exit
                break;
            case 4:
                break;
            case 5:
                break;
            case 6:
                break;

            // Successful Update Codes
            case 200: // Done installing updates (updater has installed updates and main process should exit)
                      // ReSharper disable once RedundantJumpStatement
                break;
            case 3010: // A restart is required to install the updates.
                       // ReSharper disable once RedundantJumpStatement
                break;
            default:
                break;
        }

        return result;
    }

    private string GetBaseExecutablePath()
    {
        var firstModule = Process.GetCurrentProcess().MainModule?.FileName;
        // Bail if we can't find the file, we don't want to crash here.
        if (string.IsNullOrEmpty(firstModule))
        {
            return null;
        }

        return Path.GetDirectoryName(firstModule);
    }

    private void DeleteTempFile(string updatesExe)
    {
        File.Delete(updatesExe);
    }

    private void BreakWait()
    {
        _breakWait.Set(true);
    }

    /// <summary>
    /// Polls once a second so Stop or BreakWait is noticed within about one second. Zero or a
    /// negative count does not wait at all.
    /// </summary>
    private async Task WaitSeconds(int seconds)
    {
        // Clearing first drops a BreakWait raised before this wait, so only a request made during
        // the wait shortens it.
        _breakWait.Set(false);
        for (int i = 0; !_isTerminated && !_breakWait && (i < seconds); i++)
        {
            await Task.Delay(1000);
        }

        return;
    }

    private void Info(string message)
    {
        _log?.Info(message);
    }

    [Conditional("DEBUG")]
    [Conditional("LOGGING")]
    private void Debug(string message)
    {
        _log?.Debug(message);
    }

}
