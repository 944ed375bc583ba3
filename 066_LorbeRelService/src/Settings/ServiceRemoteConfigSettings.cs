/*
 * Reads remote configuration values through IConfigManager and turns each into a typed setting:
 * crash-reporting filters and thresholds, the analytics endpoint, blocked domains, Telio heartbeat
 * and keep-alive intervals, and date and time format lists. Each getter awaits one GetValue call
 * with a key and a default, then either parses the result or passes it through. The error-list,
 * timeout, count, URL and blocked-domain getters catch failures and fall back to a value. The
 * Telio getters let any exception from GetValue reach the caller. JSON string arrays share one
 * parsing helper, which logs parse errors and yields an empty array.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.Settings;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Service.NetworkAdapter;
using LorbeRel.Service.RemoteConfig;
using LorbeRel.Core.Errors;

namespace LorbeRel.Service.Settings;

public class ServiceRemoteConfigSettings : IServiceRemoteConfigSettings, IBlockedDomainSettings
{
    private readonly ILogger _log;
    private readonly IConfigManager _configManager;
    /// <summary>
    /// Read once in the constructor; the Bugsnag getter returns this same array reference whenever
    /// the stored value is empty or fails to parse.
    /// </summary>
    private readonly KnownExceptions[] _ignoredExceptionsDefault;

    public ServiceRemoteConfigSettings(
        IConfigManager configManager,
        ILogger<ServiceRemoteConfigSettings> log)
    {
        _configManager = configManager;
        _ignoredExceptionsDefault = KnownExceptionsExtensions.DefaultIgnoredExceptions;
        _log = log;
    }

    public async Task<KnownExceptions[]> GetFendaToIgnoredExceptions()
    {
        KnownExceptions[] exceptionList = Array.Empty<KnownExceptions>();
        // The default handed to GetValue is itself JSON text, so the string that comes back,
        // stored or default, goes through the same deserialization below.
        var exceptionListRaw = await _configManager.GetValue("ErrorsToIgnoreFendaTo", Consts.FendaToIgnoredExceptions);

        if (!string.IsNullOrWhiteSpace(exceptionListRaw))
        {
            try
            {
                // A bad value is swallowed and leaves the list empty. A literal JSON null yields
                // null, which the return below turns into an empty array; no default list is used
                // here.
                exceptionList = JsonConvert.DeserializeObject<KnownExceptions[]>(exceptionListRaw);
            }
            catch
            {
                // ignored
            }
        }

        return exceptionList ?? Array.Empty<KnownExceptions>();
    }

    public async Task<KnownExceptions[]> GetBugsnagIgnoredExceptions()
    {
        var errorsToIgnoreBugsnag = await _configManager.GetValue("ErrorsToIgnoreBugsnag", string.Empty);
        // Unlike the FendaTo list, an empty or unparsable value here falls back to the default
        // ignored exceptions. A literal JSON null gives an empty list.
        if (string.IsNullOrWhiteSpace(errorsToIgnoreBugsnag))
        {
            return _ignoredExceptionsDefault;
        }

        try
        {
            return JsonConvert.DeserializeObject<KnownExceptions[]>(errorsToIgnoreBugsnag) ?? Array.Empty<KnownExceptions>();
        }
        catch
        {
            return _ignoredExceptionsDefault;
        }
    }

    public async Task<TimeSpan> GetBugsnagCrashReportingTimeout()
    {
        TimeSpan defaultTimespan = Consts.BugsnagCrashReportingDefaultTimeout;
        try
        {
            var timespanSetting = await _configManager.GetValue("bugsnagCrashReportingTimeout", string.Empty);
            // TryParse uses the current culture's TimeSpan formats, so "00:00:30" yields 30
            // seconds; text that does not parse, including the empty default, falls through to the
            // constant.
            if (TimeSpan.TryParse(timespanSetting, out TimeSpan timeSpan))
            {
                return timeSpan;
            }
        }
        catch
        {
            // ignored
        }

        return defaultTimespan;
    }

    public async Task<int> GetBugsnagCrashReportingThresholdCount()
    {
        // Returned when the stored text is empty or not an integer, or when GetValue throws; "3"
        // parses to 3.
        int defaultCount = 1;
        try
        {
            var intSetting = await _configManager.GetValue("bugsnagCrashReportingThresholdCount", string.Empty);
            if (int.TryParse(intSetting, out int count))
            {
                return count;
            }
        }
        catch
        {
            // ignored
        }

        return defaultCount;
    }

    public async Task<string> GetApplyticsUrl()
    {
        string defaultUrl = Consts.ApplyticsUrl;
        try
        {
            // GetValue gets the built-in URL as its default, so the catch only matters if the
            // lookup itself throws.
            return await _configManager.GetValue("analytics_endpoint", defaultUrl);
        }
        catch
        {
            return defaultUrl;
        }
    }

    public async Task<string[]> GetBlockedDomains()
    {
        try
        {
            string blockedDomainsString = await _configManager.GetValue("blockedEndpoints", string.Empty);
            // Empty text, a JSON null and any parse or lookup failure all end in
            // Consts.DefaultBlockedDomains; only failures are logged.
            if (string.IsNullOrEmpty(blockedDomainsString))
            {
                return Consts.DefaultBlockedDomains;
            }

            return JsonConvert.DeserializeObject<string[]>(blockedDomainsString) ?? Consts.DefaultBlockedDomains;
        }
        catch (Exception ex)
        {
            _log.LogError("Failed to retrieve/parse blocked endpoints - {0}", ex);
        }

        return Consts.DefaultBlockedDomains;
    }

    public async Task<int> GetTelioInitialHeartbeatInterval()
    {
        // The Telio getters have no try/catch, so a failing GetValue propagates to the caller
        // instead of returning the built-in number.
        return await _configManager.GetValue("telioInitialHeartbeatInterval", 600);
    }

    public async Task<int> GetTelioHeartbeatInterval()
    {
        return await _configManager.GetValue("telioHeartbeatInterval", 3600);
    }

    public async Task<int> GetTelioDerpTcpKeepAliveValue()
    {
        return await _configManager.GetValue("derpTcpKeepAlive", 15);
    }

    public async Task<int> GetTelioDerpKeepAliveValue()
    {
        return await _configManager.GetValue("derpKeepAlive", 60);
    }

    public async Task<int> GetTelioWireguardProxyingKeepAliveValue()
    {
        return await _configManager.GetValue("wireguardPersistentKeepAliveProxying", 25);
    }

    public async Task<int> GetTelioWireguardStunKeepAliveValue()
    {
        return await _configManager.GetValue("wireguardPersistentKeepAliveStun", 25);
    }

    public async Task<int> GetTelioWireguardDirectKeepAliveValue()
    {
        return await _configManager.GetValue("wireguardPersistentKeepAliveDirect", 5);
    }

    public async Task<bool> GetTelioDerpEnablePoolingValue()
    {
        return await _configManager.GetValue("derpEnablePolling", false);
    }

    public async Task<int> GetTelioNoNetRttTimeoutSeconds()
    {
        return await _configManager.GetValue("telioNoNetRttTimeoutSeconds", 10);
    }

    public Task<string[]> GetFendaToIgnoredExceptionTypes()
    {
        // Uses the same default constant as the FendaTo exception list above, but that text is
        // parsed here as a string array rather than as KnownExceptions values.
        return GetStringArray("ExceptionTypesToIgnoreFendaTo", Consts.FendaToIgnoredExceptions);
    }

    public Task<string[]> GetBugsnagIgnoredExceptionTypes()
    {
        return GetStringArray("ExceptionTypesToIgnoreBugsnag", string.Empty);
    }

    public Task<string[]> GetKnownDateFormats()
    {
        return GetStringArray("KnownDateFormats", string.Empty);
    }

    public Task<string[]> GetKnownTimeFormats()
    {
        return GetStringArray("KnownTimeFormats", string.Empty);
    }

    public async Task<Tuple<string, string>[]> GetKnownMiddayDesignators()
    {
        // A JSON array of pairs; an empty value or bad JSON gives no pairs.
        var raw = await _configManager.GetValue("KnownMiddayDesignators", string.Empty);
        try
        {
            // Whitespace-only text is treated like an empty value, and a literal JSON null is also
            // turned into an empty array.
            return string.IsNullOrWhiteSpace(raw)
                ? Array.Empty<Tuple<string, string>>()
                : JsonConvert.DeserializeObject<Tuple<string, string>[]>(raw) ?? Array.Empty<Tuple<string, string>>();
        }
        catch (Exception ex)
        {
            _log.LogError("Failed to parse KnownMiddayDesignators - {0}", ex);
            return Array.Empty<Tuple<string, string>>();
        }
    }

    /// <summary>
    /// A JSON string array under the key; an empty value or bad JSON gives an empty array.
    /// </summary>
    private async Task<string[]> GetStringArray(string key, string defaultValue)
    {
        // Any exception from GetValue is outside the try and reaches the caller; only parse errors
        // are logged with the key and mapped to an empty array.
        var raw = await _configManager.GetValue(key, defaultValue);
        try
        {
            return string.IsNullOrWhiteSpace(raw)
                ? Array.Empty<string>()
                : JsonConvert.DeserializeObject<string[]>(raw) ?? Array.Empty<string>();
        }
        catch (Exception ex)
        {
            _log.LogError("Failed to parse {0} - {1}", key, ex);
            return Array.Empty<string>();
        }
    }
}
