/*
 * Drives the web protection library behind ILibmangler and the kernel driver it depends on. Init
 * enables Firefox enterprise roots and initializes the library from service settings. Start
 * installs the travis driver from the entry assembly directory when the current version is not
 * installed, then starts the library. Stop flushes IDebuggerInit changes before stopping the
 * library, while Shutdown only shuts the library down. Most other methods pass their arguments
 * straight to the library; GetDailySummaries also clamps the start date and groups hourly stats
 * into daily summaries through IHourlyStatsAggregator.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.BridaLiaLight.Interfaces;
using Liberation.Configuration;
using Melranex.Utils.Drivers;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using ThreatProtectionService.Core.Interfaces.WebMonitor.WebProtection;
using ThreatProtectionService.Core.Models.WebMonitor;
using ThreatProtectionService.Core.Models.WebProtection;
using ThreatProtectionService.Infrastructure.Interfaces;
using ThreatProtectionService.Infrastructure.Interfaces.Wrapper;
using Count = ThreatProtectionService.Core.Models.WebProtection.Count;

namespace ThreatProtectionService.Infrastructure.WebMonitoring;

public class WebProtectionAdapter : IWebProtectionAdapter
{
    /// <summary>
    /// Lower bound for the start of a stats query; ValidateDateTime raises earlier dates to this
    /// value.
    /// </summary>
    private static readonly DateTime _minSupportedDatetime = new DateTime(1970, 1, 2);
    /// <summary>
    /// Serves both as the name the driver manager checks for the installed version and as the
    /// service name and display name given at install.
    /// </summary>
    private const string DriverName = "travis";
    private const string DriverSysFile = "travis.sys";
    private readonly ILibmangler _libMangler;
    private readonly IFirefoxPoliciesSettings _firefoxPoliciesSettings;
    private readonly IDriverManager _driverManager;
    private readonly IDebuggerInit _debuggerInit;
    private readonly ILogger<WebProtectionAdapter> _logger;
    private readonly IHourlyStatsAggregator _hourlyStatsAggregator;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _serviceSettings;
    /// <summary>
    /// Null until Start sets it to DriverSysFile inside the entry assembly directory;
    /// InstallTravisDriver depends on that value.
    /// </summary>
    private string? _driverLocation;

    public WebProtectionAdapter(
        ILibmangler libMangler,
        IFirefoxPoliciesSettings firefoxPoliciesSettings,
        IDriverManager driverManager,
        ILogger<WebProtectionAdapter> logger,
        IDebuggerInit debuggerInit,
        IHourlyStatsAggregator hourlyStatsAggregator,
        IOptionsMonitor<ThreatProtectionSettings> serviceSettings)
    {
        _libMangler = libMangler;
        _firefoxPoliciesSettings = firefoxPoliciesSettings;
        _driverManager = driverManager;
        _logger = logger;
        _debuggerInit = debuggerInit;
        _hourlyStatsAggregator = hourlyStatsAggregator;
        _serviceSettings = serviceSettings;
    }

    /// <summary>
    /// Recomputes the driver path on each call; for example, an entry directory of C:\App gives
    /// C:\App\travis.sys. The driver is installed only when IsCurrentVersionInstalled returns
    /// false, and the library is started in both cases.
    /// </summary>
    public void Start()
    {
        _driverLocation = SandboxAssembliesCache.EntryAssemblyDirectory();
        _driverLocation = Path.Combine(_driverLocation, DriverSysFile);

        if (!_driverManager.IsCurrentVersionInstalled(_driverLocation, DriverName))
        {
            InstallTravisDriver();
        }

        _logger.LogInformation("Web protection - Starting LibMangler {DriverLocation}", _driverLocation);
        _libMangler.Start();
    }

    /// <summary>
    /// Pending changes are flushed before the library stops. The log lines on either side of the
    /// flush show whether it completed.
    /// </summary>
    public void Stop()
    {
        _logger.LogInformation("Web protection - Flushing Changes");
        _debuggerInit.FlushChanges();
        _logger.LogInformation("Web protection - Flushing Changes COMPLETED");

        _libMangler.Stop();
    }

    /// <summary>
    /// Unlike Stop, this runs no flush first.
    /// </summary>
    public void Shutdown()
    {
        _libMangler.Shutdown();
    }

    /// <summary>
    /// Each of ThreatProtectionFolderPath, ClientVersion and ClientName must be set. The first null
    /// one, in that order, throws InvalidOperationException before the library's Init runs but
    /// after EnableEnterpriseRoots has already run. CurrentValue is read separately for each
    /// setting.
    /// </summary>
    public void Init()
    {
        _firefoxPoliciesSettings.EnableEnterpriseRoots();
        
        _libMangler.Init(
            _serviceSettings.CurrentValue.ThreatProtectionFolderPath ?? throw new InvalidOperationException("Expecting ThreatProtectionFolderPath not to be null"),
            3600, 
            ThreatProtectionService.Core.Common.Consts.AnalyticsDatabasePath,
            _serviceSettings.CurrentValue.ClientVersion ?? throw new InvalidOperationException("Expecting ClientVersion not to be null"),
            _serviceSettings.CurrentValue.ClientName ?? throw new InvalidOperationException("Expecting ClientName not to be null"),
            _serviceSettings.CurrentValue.IsProd);
        // For log level to take effect, SetCallbackLevel
        // has to be called after libmangler is instantiated
        _logger.LogInformation("Web protection - Setting LibMangler Log Level");
        _libMangler.SetCallbackLevel(InternalLogLevel.Warning);
        _logger.LogInformation("Web protection - Setting LibMangler Log Level COMPLETED");
    }

    public void SetToken(string token)
    {
        _libMangler.SetToken(token);
    }

    public void SetFeatureConfig(string config)
    {
        _libMangler.SetFeatureConfig(config);
    }

    public void SetLanguage(string language)
    {
        _libMangler.SetLanguage(language);
    }

    public void SetEndpoint(string apiEndpoint)
    {
        _libMangler.SetEndpoint(apiEndpoint);
    }

    /// <summary>
    /// Forwards directly; unlike GetDailySummaries, it does not check IsInitialized first.
    /// </summary>
    public Count GetStatsCounters(ManglerCategory[] categories)
    {
        return _libMangler.GetStatsCounters(categories);
    }

    /// <summary>
    /// Returns an empty array when the library is not initialized. Otherwise the aggregator groups
    /// hourly stats, from the clamped start to the unchanged end date, using the library's current
    /// category list.
    /// </summary>
    public WebProtectionDailySummary[] GetDailySummaries(DateTime from, DateTime to)
    {
        if (_libMangler.IsInitialized())
        {
            return _hourlyStatsAggregator.Aggregate(
                _libMangler.GetHourlyStats(ValidateDateTime(from), to),
                _libMangler.GetCategories()
                );
        }
        
        return Array.Empty<WebProtectionDailySummary>();
    }

    public WebCategory[] GetCategories()
    {
        return _libMangler.GetCategories();
    }

    public void SetCategoryEnable(ManglerCategory category, bool enabled)
    {
        _libMangler.SetCategoryEnable(category, enabled);
    }

    public void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state)
    {
        _libMangler.SetReferrerUrlFilter(referrerId, urlId, state);
    }

    public void SetMultipleCategoriesReferrerUrlFilter(int referrerId, int urlId, ManglerCategory[] categories, bool enabled)
    {
        _libMangler.SetMultipleCategoriesReferrerUrlFilter(referrerId, urlId, categories, enabled);
    }

    public void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state)
    {
        _libMangler.SetReferrerAllUrlsFilter(referrerId, state);
    }

    public void SetReferrerFilter(int referrerId, ReferrerFilterState state)
    {
        _libMangler.SetReferrerFilter(referrerId, state);
    }

    public void SetMultipleCategoriesReferrerFilter(int referrerId, ManglerCategory[] categories, bool enabled)
    {
        _libMangler.SetMultipleCategoriesReferrerFilter(referrerId, categories, enabled);
    }

    public void ClearFilters()
    {
        _libMangler.ClearFilters();
    }

    public void ClearFilters(int referrerId)
    {
        _libMangler.ClearFilters(referrerId);
    }

    public void ClearFiltersByCategories(int referrerId, ManglerCategory[] categories)
    {
        _libMangler.ClearFiltersByCategories(referrerId, categories);
    }

    public void ClearBlockedAttempts()
    {
        _libMangler.ClearBlockedAttempts();
    }

    public void ClearBlockedAttemptsByCategories(ManglerCategory[] categories)
    {
        _libMangler.ClearBlockedAttemptsByCategories(categories);
    }

    public void ClearStats()
    {
        _libMangler.ClearStats();
    }

    public void ClearStats(int referrerId)
    {
        _libMangler.ClearStats(referrerId);
    }

    public void ClearCategoriesStats(int referrerId, ManglerCategory[] categories)
    {
        _libMangler.ClearCategoriesStats(referrerId, categories);
    }

    /// <summary>
    /// daysToKeep passes to the library unchanged, with no range check here.
    /// </summary>
    public void ClearTTLHistory(int daysToKeep)
    {
        _libMangler.ClearTTLHistory(daysToKeep);
    }

    public string Version()
    {
        return _libMangler.Version();
    }

    public void ToggleDeveloperEvents(bool enable)
    {
        _libMangler.ToggleDeveloperEvents(enable);
    }

    public void ToggleExtendedErrorLogging(bool enable)
    {
        _libMangler.ToggleExtendedErrorLogging(enable);
    }
    
    /// <summary>
    /// Clamps to _minSupportedDatetime. DateTime.MinValue, or any value up to and including that
    /// bound, returns the bound; a later value is returned unchanged.
    /// </summary>
    private static DateTime ValidateDateTime(DateTime dateTime)
    {
        if (dateTime <= _minSupportedDatetime)
        {
            return _minSupportedDatetime;
        }

        return dateTime;
    }

    public void SetRenewTokenCallback()
    {
        _libMangler.SetRenewTokenCallback();
    }

    public void EnableTokenSelfHealing()
    {
        _libMangler.EnableTokenSelfHealing();
    }

    public bool StatsHaveChanged(ManglerCategory[] categories)
    {
        return _libMangler.StatsHaveChanged(categories);
    }

    public int[] GetCategoryIds(ManglerCategory[] categories)
    {
        return _libMangler.GetCategoryIds(categories);
    }

    public Referrer[] GetReferrersList(ManglerCategory[] categories)
    {
        return _libMangler.GetReferrersList(categories);
    }

    public ReferrerInfo[] GetReferrer(int refererId)
    {
        return _libMangler.GetReferrer(refererId);
    }

    public void UpdateCategoryMapping(WebCategory[] categories)
    {
        _libMangler.UpdateCategoryMapping(categories);
    }

    /// <summary>
    /// Registers the file at _driverLocation as a demand-start kernel driver service with normal
    /// error control, named DriverName. It is called only from Start, after _driverLocation has
    /// been set.
    /// </summary>
    private void InstallTravisDriver()
    {
        var driverServiceConfig = new DriverServiceConfig
        {
            Name = DriverName,
            DisplayName = DriverName,
            Type = DriverServiceConfigTypes.SERVICE_KERNEL_DRIVER,
            StartType = DriverServiceConfigStates.SERVICE_DEMAND_START,
            ErrorControlType = DriverServiceConfigErrors.SERVICE_ERROR_NORMAL,
            SysPath = _driverLocation!
        };

        _driverManager.Install(driverServiceConfig);
    }
}
