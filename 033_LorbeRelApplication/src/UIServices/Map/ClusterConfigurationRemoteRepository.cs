/*
 * Supplies the map's cluster configuration from a local cache of a remote file, downloading it
 * again when the cache is missing or older than the configured number of days.
 * GetClustersConfigurationAsync first points the JSON reader at the cache path and loads the
 * expiry and timeout settings, then downloads if needed, then parses the cache. A failed download
 * is only logged, so an older cache, if present, is still read. A missing, unreadable or invalid
 * cache is replaced by the fallback repository's clusters. All cache-file access and fallback
 * lookups share one async lock.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using FendaTo.Core.Interfaces;
using LorbeRel.Application.UIServices.Map.Abstractions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources.Properties;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.UIServices.Map;

public class ClusterConfigurationRemoteRepository : IClustersConfigurationRemoteRepository
{
    private readonly IFileIO _fileIO;
    private readonly IClustersConfigurationRepository _fallbackRepository;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IClusterConfigurationFile _clustersConfigurationFile;
    private readonly ILogger<ClusterConfigurationRemoteRepository> _logger;
    private readonly IClusterInfoFileDownloader _clusterInfoFileDownloader;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly string _remoteMapConfigName = ConstResources.ClusterConfigFileName;

    /// <summary>
    /// Zero means not loaded yet; Initialize fills both from the remote options on the first call.
    /// </summary>
    private TimeSpan _fileCacheDuration = TimeSpan.Zero;
    private TimeSpan _fileDownloadTimeout = TimeSpan.Zero;
    private string _savedConfigLocation = string.Empty;
    private string _remoteMapLocation = string.Empty;

    /// <summary>
    /// Result of the most recent load, replaced on every GetClustersConfigurationAsync call.
    /// </summary>
    private ClusterConfigurationInfo[]? _clustersInfo;
    /// <summary>
    /// Held around single file reads, writes and fallback lookups, but not across the network
    /// download.
    /// </summary>
    private readonly AsyncLock _configurationLock = new();

    public ClusterConfigurationRemoteRepository(
        IClusterConfigurationFile clustersConfigurationFile,
        IFileIO fileIO,
        IClustersConfigurationRepository fallbackRepository,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        ILogger<ClusterConfigurationRemoteRepository> logger,
        IClusterInfoFileDownloader clusterInfoFileDownloader,
        IDeveloperAnalytics developerAnalytics)
    {
        _fileIO = fileIO;
        _fallbackRepository = fallbackRepository;
        _remoteConfig = remoteConfig;
        _clustersConfigurationFile = clustersConfigurationFile;
        _logger = logger;
        _clusterInfoFileDownloader = clusterInfoFileDownloader;
        _developerAnalytics = developerAnalytics;
        SetMapConfigLocation();
    }

    public async Task<ClusterConfigurationInfo[]?> GetClustersConfigurationAsync()
    {
        // Must run before UpdateConfig, because expiry checks and the download timeout read the
        // values it sets.
        Initialize();

        await UpdateConfig();

        return _clustersInfo;
    }

    private async Task UpdateConfig()
    {
        if (IsConfigExpired())
        {
            _logger.LogInformation("Cluster configuration file is outdated, updating...");
            await DownloadConfigAsync();
        }

        // Runs even when the download failed, so a stale cache still wins over the fallback.
        await LoadConfig();
    }

    private bool IsConfigExpired()
    {
        if (!_fileIO.Exists(_savedConfigLocation))
        {
            return true;
        }

        // With a 7-day duration, a file written 8 days ago gives 8 > 7 and is downloaded again; a
        // file exactly 7 days old is kept.
        return DateTime.UtcNow - _fileIO.GetLastWriteTimeUtc(_savedConfigLocation) > _fileCacheDuration;
    }

    private async Task DownloadConfigAsync()
    {
        using var cancellationTokenSource = new CancellationTokenSource(_fileDownloadTimeout);
        var result = await _clusterInfoFileDownloader.GetFileContentAsync(
            Path.Combine(_remoteMapLocation, _remoteMapConfigName),
            cancellationTokenSource.Token);

        if (result.Success)
        {
            // The raw text is saved unchecked; it is validated only when ReadValues reads it back.
            await WriteEntitiesToDisk(result.Data);
        }
        else
        {
            HandleError(result);
        }
    }

    private async Task WriteEntitiesToDisk(string fileText)
    {
        using var @lock = await _configurationLock.LockAsync();

        _fileIO.WriteAllText(_savedConfigLocation, fileText);
    }

    /// <summary>
    /// No branch throws, so loading continues after any download error. Timeouts are only logged,
    /// internal exceptions also go to developer analytics, and other errors are logged wrapped in
    /// an HttpRequestException.
    /// </summary>
    private void HandleError(ClusterFileDownloadResult result)
    {
        switch (result.ErrorType)
        {
            case ErrorType.Timeout:
                _logger.LogError("Cluster config download timed out.");
                break;
            case ErrorType.InternalException:
                _developerAnalytics.SendDebuggerExceptionHandlingEvent(
                    result.ErrorMessage,
                    result.ErrorType.ToString(),
                    debugCode: null,
                    stackTrace: null,
                    source: null);
                _logger.LogError(result.ErrorMessage);
                break;
            default:
                _logger.LogError(new HttpRequestException(result.ErrorMessage), "Failed to download cluster config");
                break;
        }
    }

    private async Task LoadConfig()
    {
        _clustersInfo = await ReadValues();
        _logger.LogInformation("Cluster configuration data loaded!");
    }

    private async Task<ClusterConfigurationInfo[]> GetFallbackClustersConfiguration()
    {
        using var @lock = await _configurationLock.LockAsync();

        return _fallbackRepository.GetClustersConfiguration();
    }

    private async Task<ClusterConfigurationInfo[]?> ReadCachedClusters()
    {
        using var @lock = await _configurationLock.LockAsync();

        return _clustersConfigurationFile.Read();
    }

    private async Task<ClusterConfigurationInfo[]> ReadValues()
    {
        try
        {
            // A missing cache returns the fallback directly, without saving it and without the
            // catch path below.
            if (!_fileIO.Exists(_savedConfigLocation))
            {
                return await GetFallbackClustersConfiguration();
            }

            var entities = await ReadCachedClusters();

            // The raw text is read again only so the exception message carries the bad content;
            // the throw lands in the catch below.
            if (!IsClusterConfigurationValid(entities))
            {
                var invalidConfigurationContent = await ReadContentOfClusterConfiguration();
                throw new IOException($"Cluster info is readable but with invalid fields. Content: '{invalidConfigurationContent}'.");
            }

            // Validation rejects null, so entities is non-null here.
            return entities!;
        }
        catch (Exception ex)
        {
            _logger.LogError(
                ex,
                "Failed to load remote cluster configuration file");

            var entities = await GetFallbackClustersConfiguration();

            try
            {
                // The fallback is cached only if it passes the same check. Saving it also
                // refreshes the file's write time, which delays the next download by a full cache
                // duration.
                if (IsClusterConfigurationValid(entities))
                {
                    await WriteEntitiesLocally(entities);
                }
            }
            catch (Exception eatExceptionEx)
            {
                _logger.LogError(
                    eatExceptionEx,
                    "Eating exception when writing cluster configuration.");
            }

            return entities;
        }
    }

    private async Task WriteEntitiesLocally(ClusterConfigurationInfo[] entities)
    {
        using var @lock = await _configurationLock.LockAsync();

        _clustersConfigurationFile.Write(entities);
    }

    private async Task<string> ReadContentOfClusterConfiguration()
    {
        using var @lock = await _configurationLock.LockAsync();

        return File.ReadAllText(_savedConfigLocation);
    }

    /// <summary>
    /// Valid means a non-empty array in which every entry has a non-empty Clusters array and no
    /// cluster has an empty ClusteredItems; a null ClusteredItems passes, since the Length pattern
    /// does not match null.
    /// </summary>
    private static bool IsClusterConfigurationValid(ClusterConfigurationInfo[]? entities)
    {
        if (entities is null or { Length: 0 })
        {
            return false;
        }

        foreach (var entity in entities)
        {
            var clusters = entity.Clusters;
            if (clusters is null or { Length: 0 } || clusters.Any(clusterInfo => clusterInfo.ClusteredItems is { Length: 0 }))
            {
                return false;
            }
        }

        return true;
    }

    private void Initialize()
    {
        // Runs on every call and so replaces the JSON reader each time, always with the same cache
        // path.
        _clustersConfigurationFile.SetSource(_savedConfigLocation);
        // Settings are read only while either value is zero, so option changes after that are
        // ignored; a setting that yields zero makes the read repeat on each call.
        if (_fileCacheDuration == TimeSpan.Zero || _fileDownloadTimeout == TimeSpan.Zero)
        {
            _fileCacheDuration = TimeSpan.FromDays(_remoteConfig.CurrentValue.MapClusterConfigExpirationInDays);
            _fileDownloadTimeout = TimeSpan.FromSeconds(_remoteConfig.CurrentValue.MapClusterConfigDownloadTimeoutInSeconds);
        }
    }

    private void SetMapConfigLocation()
    {
        _remoteMapLocation = ConstResources.RemoteMapDirectory;
        // The cache lives under local app data and keeps the remote file's name.
        _savedConfigLocation = Path.Combine(ApplicationPaths.LocalAppData, _remoteMapConfigName);
    }
}
