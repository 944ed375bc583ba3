/*
 * Wraps the native scanning engine behind INsamw, which works through an integer handle obtained
 * in Init. Init must run before any scan or setting call, and Disable releases the handle.
 * Synchronous scans call the engine directly. Asynchronous scans are split across ScanAsync, which
 * registers the engine scan id, the ScanAsyncResultMessage handler, which stores the result and
 * releases a per-id semaphore, and GetResultAsync, which waits on it. These three share three
 * concurrent dictionaries keyed by the engine scan id. Settings updates are pushed to the engine
 * only while it is running, and only for options that differ from the last values applied.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using FendaTo.Core;
using FendaTo.ThreatProtectionApp.Interfaces;
using MediatR;
using NLog;
using Polly;
using Polly.Retry;
using ThreatProtectionService.Core.Errors;
using ThreatProtectionService.Core.Helpers;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.FileScanner;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Interfaces.Settings.Events;
using ThreatProtectionService.Core.Messages;
using ThreatProtectionService.Core.Models.FileActivity;
using ThreatProtectionService.Core.Models.FileScanner;
using ThreatProtectionService.Core.Models.Settings;
using ThreatProtectionService.Infrastructure.Interfaces.Wrapper;
using AnalyticsLogger = FendaTo.ThreatProtectionApp.AnalyticsLogger;
using ThreatType = ThreatProtectionService.Core.Models.FileActivity.ThreatType;
using ScanResult = ThreatProtectionService.Core.Models.FileScanner.ScanResult;

namespace ThreatProtectionService.Infrastructure.FileScanner;

public class FileScanningAdapter : IFileScanningAdapter,
    INotificationHandler<ScanAsyncResultMessage>,
    INotificationHandler<ThreatProtectionSettingsUpdated>
{
    private readonly INsamw _nsamw;
    private readonly ILogger _log;
    private readonly IThreatProtectionSettings _settings;
    private readonly ICrashReporting _crashReporting;
    /// <summary>
    /// Retries only while the engine returns Guid.Empty: 3 retries 500 ms apart, so at most 4
    /// attempts and about 1.5 s of waiting.
    /// </summary>
    private readonly RetryPolicy<Guid> _retryPolicy;
    private readonly IThreatProtectionAppFlushChanges _threatProtectionAppFlushChanges;
    private readonly IFileScannerEvents _fileScannerEvents;
    /// <summary>
    /// Holds -1 before Init and after Disable. IsRunning needs a positive value, so a returned
    /// handle of 0 also counts as not running.
    /// </summary>
    private int _handle;

    public bool IsRunning => _handle > 0;

    public FileScanningAdapter(ILogger log, INsamw nsamw, ICrashReporting crashReporting, IThreatProtectionSettings settings, IThreatProtectionAppFlushChanges threatProtectionAppFlushChanges, IFileScannerEvents fileScannerEvents)
    {
        _handle = -1;
        _log = log;
        _nsamw = nsamw;
        _settings = settings;
        _threatProtectionAppFlushChanges = threatProtectionAppFlushChanges;
        _crashReporting = crashReporting;
        _fileScannerEvents = fileScannerEvents;
        _retryPolicy = Policy.HandleResult<Guid>(Guid.Empty)
            .WaitAndRetry(3, _ => TimeSpan.FromMilliseconds(500));
    }
    /// <summary>
    /// Holds one semaphore per pending async scan, created with count 0 and maximum 1, so each can
    /// be released once before it is awaited.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, SemaphoreSlim> _locks = new();
    /// <summary>
    /// Results are parked here by the message handler until GetResultAsync reads and removes them.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, ScanResult[]> _scansWaitingForResult = new();
    /// <summary>
    /// Maps the engine scan id to the app-generated id and the file path, which the status events
    /// need.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, ScanInfo> _appScans = new();

    public void SetupDebugCallback(bool fullLogging)
    {
        _nsamw.SetupDebugCallback(fullLogging);
    }

    public void Init(string token)
    {
        try
        {
            _log.Info("FileScanner - Initializing");
            var settings = _settings.Get();

            _nsamw.InitAnalytics(
                settings.AnalyticsDatabasePath,
                settings.ClientName,
                settings.ClientVersion,
                DevicePropertiesGetter.DeviceFingerPrint(),
                settings.IsProd);

            // Every later engine call in this method passes this handle, so it must be assigned
            // before them.
            _handle = _nsamw.Init();

            // The hash scanner is always enabled; the ML and extension scanners follow the
            // settings.
            _nsamw.EnableScanner(_handle, "hash");
            ToggleMl(settings.IsMlEnabled);
            SetTrustMlPrediction(settings.TrustMlPredictionIndex);
            ToggleExtensionScanning(settings.ExtensionScanningEnabled);
            SetToken(token);

            if (!string.IsNullOrWhiteSpace(settings.UrlMonitoringEndpoint))
            {
                _nsamw.SetBaseApiUrl(_handle, settings.UrlMonitoringEndpoint);
                SetMlConfiguration(settings.IsMlConfigurationSet, settings.ThreatProtectionFolderPath, settings.UrlMonitoringEndpoint);
            }
            // When both endpoints are set, this second call replaces the base URL, so the web
            // endpoint is the one left in effect.
            if (!string.IsNullOrWhiteSpace(settings.WebMonitoringEndpoint))
            {
                _nsamw.SetBaseApiUrl(_handle, settings.WebMonitoringEndpoint);
                SetMlConfiguration(settings.IsMlConfigurationSet, settings.ThreatProtectionFolderPath, settings.WebMonitoringEndpoint);
            }

            _nsamw.GetSupportedExtensions(_handle);
            _log.Info($"FileScanner - Initialize completed: {_handle}");
        }
        catch (Exception e)
        {
            _log.Error(e, "FileScanner - Failed to initialize");
            _crashReporting?.SendException(e);
            // The exception is rethrown after reporting so the caller sees the failure. _handle
            // may already hold the engine's value at this point.
            throw;
        }
    }

    public void Disable()
    {
        _log.Info("File protection - Flushing Changes");
        // Pending app changes are flushed before the engine is shut down.
        _threatProtectionAppFlushChanges.FlushChanges();
        _log.Info("File protection - Flushing Changes COMPLETED");

        _log.Info($"FileScanner - Disabling: {_handle}");
        _nsamw.StopAnalytics();
        _nsamw.UnsetDebugCallback();
        _nsamw.Disable(_handle);
        // Resetting the handle makes IsRunning false, so later settings updates are ignored.
        _handle = -1;
        _log.Info("FileScanner - Disable completed");
    }

    /// <summary>
    /// Raises a None-status event before scanning and an Error-status event if the engine throws.
    /// In the error case it returns a single failed result with no path, together with the app id.
    /// </summary>
    public (ScanResult[], Guid) Scan(string filePath, string fileUrl)
    {
        var appScanId = Guid.NewGuid();
        try
        {
            _fileScannerEvents.FileScannerCheckFile(ThreatprotectionappDeletionStatus.None, filePath, appScanId.ToString(), ThreatprotectionappScanStatus.None);
            return (_nsamw.Scan(_handle, filePath, fileUrl, appScanId), appScanId);
        }
        catch (Exception e)
        {
            _log.Error(e, "GetResultAsync unknown exception");
            _fileScannerEvents.FileScannerCheckFile(ThreatprotectionappDeletionStatus.None, filePath, appScanId.ToString(), ThreatprotectionappScanStatus.Error);
            return (GenerateScanResultFailed(), appScanId);
        }
    }

    public Guid ScanAsync(string filePath, string fileUrl)
    {
        var appScanId = Guid.Empty;
        // Each attempt creates a fresh app id and raises its own None event. A scan that retries
        // three times therefore emits four events, and appScanId ends as the last attempt's id.
        var scanId = _retryPolicy.Execute(() =>
        {
            appScanId = Guid.NewGuid();
            _fileScannerEvents.FileScannerCheckFile(ThreatprotectionappDeletionStatus.None, filePath, appScanId.ToString(), ThreatprotectionappScanStatus.None);
            return _nsamw.ScanAsync(_handle, filePath, fileUrl, appScanId);
        });

        // A stale entry for the same engine id is replaced by the new app id and path.
        if (_appScans.ContainsKey(scanId))
        {
            _appScans.TryRemove(scanId, out _);
        }
        _appScans.TryAdd(scanId, new ScanInfo {AppScanId = appScanId, FilePath = filePath});

        // A semaphore can already exist when the result message arrived before this point, because
        // the handler creates it with GetOrAdd. It is kept, so the waiter still wakes. Only a
        // SHA-256 hash of the file name is logged.
        if (_locks.ContainsKey(scanId))
        {
            var buffer = ComputeHash.ComputeSha256Hash(Path.GetFileName(filePath));
            _log.Error($"Scan ID [{scanId}] already exist in dictionary. File name hash: [{buffer}].");
        }
        else
        {
            _locks.TryAdd(scanId, new SemaphoreSlim(0, 1));
        }

        // All retries failed: store a failed result now and release the semaphore so the caller
        // receives it.
        if (scanId == Guid.Empty)
        {
            var fakeScanResultFailed = GenerateScanResultFailed(filePath);
            _scansWaitingForResult[scanId] = fakeScanResultFailed;
            // All failed async scans share the Guid.Empty key. Releasing a semaphore already at
            // its maximum of 1 throws SemaphoreFullException, so it is released only while its
            // count is 0.
            if (_locks[scanId].CurrentCount == 0)
            {
                _locks[scanId].Release();
            }
        }

        return scanId;
    }

    /// <summary>
    /// Waits on the id's semaphore, then returns the stored result and the app id. The finally
    /// block removes all three entries, so each scan id can be awaited only once.
    /// </summary>
    public async Task<(ScanResult[], Guid)> GetResultAsync(Guid scanId, CancellationToken token)
    {
        try
        {
            await _locks[scanId].WaitAsync(token);
            return (_scansWaitingForResult[scanId], _appScans[scanId].AppScanId);
        }
        catch (OperationCanceledException)
        {
            _log.Info("GetResultAsync operation was cancelled");
            // On cancellation the engine is asked to cancel the scan and a Cancelled event is
            // raised before the exception is rethrown.
            _nsamw.CancelScan(_handle, scanId);
            _fileScannerEvents.FileScannerCheckFile(ThreatprotectionappDeletionStatus.None, _appScans[scanId].FilePath, _appScans[scanId].AppScanId.ToString(), ThreatprotectionappScanStatus.Cancelled);
            throw;
        }

        catch (Exception ex)
        {
            _log.Error(ex, "GetResultAsync unknown exception");
            var fakeScanResultFailed = GenerateScanResultFailed();
            _fileScannerEvents.FileScannerCheckFile(ThreatprotectionappDeletionStatus.None, _appScans[scanId].FilePath, _appScans[scanId].AppScanId.ToString(), ThreatprotectionappScanStatus.Error);
            return (fakeScanResultFailed, _appScans[scanId].AppScanId);
        }
        finally
        {
            // Cleanup runs on success, cancellation and error alike.
            _scansWaitingForResult.TryRemove(scanId, out _);
            _locks.TryRemove(scanId, out _);
            _appScans.TryRemove(scanId, out _);
        }
    }

    public void SetToken(string token)
    {
        _log.Debug("Setting token.");
        _nsamw.SetToken(_handle, token);
    }

    public string Version()
    {
        return _nsamw.Version();
    }

    /// <summary>
    /// Stores the result before releasing the waiter so GetResultAsync finds it. A result arriving
    /// for an id with no semaphore creates one already released; if never awaited, both stay.
    /// </summary>
    public Task Handle(ScanAsyncResultMessage notification, CancellationToken cancellationToken)
    {
        try
        {
            // A cancelled notification drops the result and leaves any waiter unreleased.
            if (!cancellationToken.IsCancellationRequested)
            {
                _scansWaitingForResult[notification.Id] = notification.ScanResult;
                // The result is stored before the release so the woken waiter finds it. A second
                // result for the same id before it is awaited makes Release throw
                // SemaphoreFullException, which the catch logs; the stored result has already been
                // overwritten by then.
                _locks.GetOrAdd(notification.Id, _ => new SemaphoreSlim(0, 1)).Release();
            }
        }
        catch (Exception e)
        {
            _log.Error(e, $"Failed to scan file inside `Handle`. Details: {e.GetType().Name}: '{e.Message}'.");
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Caches the last values sent to the engine. The settings handler compares against them so
    /// that only changed options are reapplied.
    /// </summary>
    private bool _mlEnabled;
    private bool _setMlConfigurationEnabled;
    private int _trustMlPredictionIndex;
    private bool _extensionScanningEnabled;

    /// <summary>
    /// Does nothing while the engine is not running. For ML configuration it prefers the URL
    /// monitoring endpoint and falls back to the web endpoint.
    /// </summary>
    public Task Handle(ThreatProtectionSettingsUpdated request, CancellationToken cancellationToken)
    {
        if (!IsRunning)
        {
            return Task.CompletedTask;
        }

        if (_mlEnabled != request.Settings.IsMlEnabled)
        {
            ToggleMl(request.Settings.IsMlEnabled);
        }
        if (_trustMlPredictionIndex != request.Settings.TrustMlPredictionIndex)
        {
            SetTrustMlPrediction(request.Settings.TrustMlPredictionIndex);
        }
        if (_extensionScanningEnabled != request.Settings.ExtensionScanningEnabled)
        {
            ToggleExtensionScanning(request.Settings.ExtensionScanningEnabled);
        }
        if (_setMlConfigurationEnabled != request.Settings.IsMlConfigurationSet)
        {
            var urlEndpoint = !string.IsNullOrEmpty(request.Settings.UrlMonitoringEndpoint)
                ? request.Settings.UrlMonitoringEndpoint
                : request.Settings.WebMonitoringEndpoint;
            SetMlConfiguration(request.Settings.IsMlConfigurationSet, request.Settings.ThreatProtectionFolderPath, urlEndpoint);
        }

        return Task.CompletedTask;
    }

    public void SetDeepScanStatus(bool enabled)
    {
        _log.Info($"Setting deep scan status: {enabled}");
        _nsamw.SetDeepScanStatus(_handle, enabled);
    }

    public void SetDeviceLocationCountry(string country)
    {
        _log.Info($"Setting device location country: {country}");
        _nsamw.SetDeviceLocationCountry(_handle, country);
    }

    /// <summary>
    /// Records the flag and then enables or disables the "quickscan" scanner. Like the other
    /// setters, it works synchronously and returns a completed Task.
    /// </summary>
    private Task ToggleMl(bool enabled)
    {
        _mlEnabled = enabled;
        if (enabled)
        {
            _nsamw.EnableScanner(_handle, "quickscan");
            _log.Info("ML scanner enabled");
        }
        else
        {
            _nsamw.DisableScanner(_handle, "quickscan");
            _log.Info("ML scanner disabled");
        }

        return Task.CompletedTask;
    }

    private Task SetMlConfiguration(bool enabled, string folderPath, string endpoint)
    {
        // With no endpoint the cached flag is not updated, so the next settings update that
        // carries the same flag will try again.
        if (string.IsNullOrWhiteSpace(endpoint))
        {
            return Task.CompletedTask;
        }

        _setMlConfigurationEnabled = enabled;

        // Disabling only records the flag; no engine call is made.
        if (enabled)
        {
            var mlFolderDir = Path.Combine(folderPath, "ml");
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(mlFolderDir);

            _nsamw.SetMlConfiguration(_handle, mlFolderDir);
            _log.Info("ML configuration set");
        }

        return Task.CompletedTask;
    }

    private Task SetTrustMlPrediction(int trustIndex)
    {
        // An int that is not a defined MlTrustIndex value is reported and replaced by 0.
        if (!Enum.IsDefined(typeof(MlTrustIndex), trustIndex))
        {
            var exception = new MlTrustIndexOutOfRangeException($"Incorrect TrustMlPrediction index value: {trustIndex}");
            _crashReporting.SendException(exception);
            _log.Error(exception);

            // Set the default value
            trustIndex = 0;
        }

        // The cache holds the value actually sent. For example, a setting of 7 undefined in the
        // enum is sent as 0 and cached as 0. Every later update still carrying 7 then differs from
        // the cache, so the value is sent again and the error is reported again.
        _trustMlPredictionIndex = trustIndex;
        _nsamw.SetTrustMlPrediction(_handle, _trustMlPredictionIndex);

        return Task.CompletedTask;
    }

    private Task ToggleExtensionScanning(bool enabled)
    {
        _extensionScanningEnabled = enabled;
        if (enabled)
        {
            _nsamw.EnableScanner(_handle, "extensionscan");
        }
        else
        {
            _nsamw.DisableScanner(_handle, "extensionscan");
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// With no path, Path.GetFileName(null) yields null, so the single ScanFailed result has
    /// neither a path nor a file name.
    /// </summary>
    private ScanResult[] GenerateScanResultFailed(string? _filePath = null)
    {
        var fakeResultFailed = new ScanResult
        {
            Details = new ScanDetails { UserMessage = "Scan failed" },
            Path = _filePath,
            FileName = Path.GetFileName(_filePath),
            Status = ScanStatus.ScanFailed
        };
        return new[] { fakeResultFailed };
    }

    /// <summary>
    /// The Cdecl calling convention lets native code invoke this delegate through a function
    /// pointer; FileScannerProvider supplies its implementation.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int ScanDelegate(FileInformation FileInfo, int Pid, int ScanEvent);
}
