/*
 * Serves configuration values from one downloaded key-value map, kept in memory until an expiry
 * that the map itself can set through remoteConfigCacheDurationMinutes. On a cache miss it
 * downloads the remote map, stamps it, writes it to the local file and caches it. If that fails it
 * falls back to the local file, then to an empty map. An AsyncLock wraps each cache read and fill,
 * so concurrent misses cause one fetch, and typed getters return the given default on a missing or
 * unparsable value.
 */
using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Concurrency;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace LorbeRel.Service.RemoteConfig;

public class CdnBasedConfigManager : IConfigManager, IDisposable
{
    private const string RemoteSettingsRetrievalDateKey = "RemoteSettingsRetrievalDate";
    private const string RemoteConfigCacheDurationKey = "remoteConfigCacheDurationMinutes";
    private const string CacheKey = "remoteSettings";
    private const int RemoteConfigCacheDurationMinutesDefault = 24 * 60; // 1 day in minutes
    private readonly ILocalConfigManager _localConfigManager;
    private readonly IRemoteConfigProvider _remoteConfigProvider;
    private readonly IAppCache _cache;
    private readonly IMemoryCache _memoryCache;
    private readonly ILogger _log;
    private readonly AsyncLock _asyncLock;

    public CdnBasedConfigManager(
        IRemoteConfigProvider remoteConfigProvider,
        ILocalConfigManager localConfigManager,
        ILogger<CdnBasedConfigManager> log)
    {
        _remoteConfigProvider = remoteConfigProvider;
        _localConfigManager = localConfigManager;
        // The class owns this MemoryCache and disposes it in Dispose; the LazyCache service only
        // wraps it.
        _memoryCache = new MemoryCache(new MemoryCacheOptions());
        _cache = new CachingService(new MemoryCacheProvider(_memoryCache));
        _asyncLock = new AsyncLock();
        _log = log;
    }

    public async Task<string> GetValue(string key, string defaultValue)
    {
        var cachedResponse = await GetCachedConfig();
        return cachedResponse.Configuration.TryGetValue(key, out var value) ? value : defaultValue;
    }

    public async Task<int> GetValue(string key, int defaultValue)
    {
        var cachedResponse = await GetCachedConfig();
        if (cachedResponse.Configuration.TryGetValue(key, out var value))
        {
            // For example, "15" gives 15, while "abc" or "1.5" gives the default.
            if (int.TryParse(value, out var result))
            {
                return result;
            }
        }

        return defaultValue;
    }

    public async Task<T> GetValue<T>(string key, T defaultValue = default)
    {
        try
        {
            // The empty default makes a missing key and an empty value look alike, and both yield
            // defaultValue.
            var value = await GetValue(key, string.Empty);

            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            // For example, when T is bool the value "true" gives true; a value the converter
            // rejects throws, and the catch returns defaultValue.
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            if (converter != null)
            {
                // Cast ConvertFromString(string text) return value to T
                return (T)converter.ConvertFromString(value);
            }

            return defaultValue;
        }
        catch
        {
            return defaultValue;
        }
    }

    private async Task<ConfigResponse> GetCachedConfig()
    {
        // The lock spans the fetch, so callers arriving during a download wait for it instead of
        // starting their own.
        using (await _asyncLock.LockAsync())
        {
            var cachedResponse = await _cache.GetAsync<ConfigResponse>(CacheKey);

            if (cachedResponse == null)
            {
                cachedResponse = await GetConfig();
                var configDuration = GetConfigDuration(cachedResponse.Configuration);
                // Fallback maps are cached too. A local file without the duration key, or the
                // empty map, stays cached for the 1440-minute default before the download is
                // retried.
                _cache.Add(CacheKey, cachedResponse, DateTime.Now.AddMinutes(configDuration));
            }

            return cachedResponse;
        }
    }

    private static int GetConfigDuration(System.Collections.Generic.IDictionary<string, string> configValues)
    {
        // Default to 1 day if not defined in the config
        if (configValues.ContainsKey(RemoteConfigCacheDurationKey))
        {
            // For example, "30" caches for 30 minutes, while a missing or non-numeric value uses
            // the default.
            if (int.TryParse(configValues[RemoteConfigCacheDurationKey], out int remoteConfigCacheDurationMinutes))
            {
                return remoteConfigCacheDurationMinutes;
            }
        }

        return RemoteConfigCacheDurationMinutesDefault;
    }

    private async Task<ConfigResponse> GetConfig()
    {
        try
        {
            return await UpdateCurrentLocalConfigWithRemoteConfig();
        }
        catch (Exception e)
        {
            _log.LogError(e, "Unable to retrieve remote settings");
        }

        try
        {
            return _localConfigManager.GetLocalConfig();
        }
        catch (Exception e)
        {
            _log.LogError(e, "Unable to retrieve local settings");
        }

        return new ConfigResponse { Configuration = new System.Collections.Generic.Dictionary<string, string>() };
    }

    private async Task<ConfigResponse> UpdateCurrentLocalConfigWithRemoteConfig()
    {
        var remoteConfig = await _remoteConfigProvider.GetRemoteConfigAsync();
        // A null or empty download counts as a failure and is thrown, so GetConfig drops to the
        // local file.
        if (remoteConfig?.Configuration == null || remoteConfig.Configuration.Count == 0)
        {
            throw new HttpRequestException("unable to get settings file or the file is empty");
        }

        // The retrieval time, in round-trip ISO 8601 form, is added to the map, so it is written
        // to the local file and can be read as a config key.
        remoteConfig.Configuration[RemoteSettingsRetrievalDateKey] = DateTime.Now.ToString("O");
        _log.LogInformation("Getting remote config finished");

        try
        {
            _localConfigManager.Write(remoteConfig);
        }
        catch (Exception e)
        {
            // A failed write is only logged; the downloaded map is still returned and cached.
            _log.LogError(e, "Failed to write to remote settings file");
        }

        return remoteConfig;
    }

    public void Dispose()
    {
        _memoryCache?.Dispose();
    }
}
