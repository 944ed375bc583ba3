/*
 * Sets up the analytics logger for the service and feeds it device, user and location context.
 * InitializeClient comes first: it initializes the logger with the database path, the entry
 * assembly version, a fixed app name and the production flag, all taken from the settings
 * providers, and then sets the device context. SetUserContext and SetLocation then push user
 * details and the three location parts into the shared context.
 */
using System.Threading.Tasks;
using FendaTo.Core.Models;
using Liberation.Configuration;
using FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces.Settings.Analytics;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Service.Analytics;

public class AnalyticsClient
{
    private readonly IBridaLiaLoggingInit _logger;
    private readonly IBridaLiaDeviceContextSetter _deviceContextSetter;
    private readonly IBridaLiaUserContextSetter _userContextSetter;
    private readonly IBridaLiaContext _appContext;
    private readonly IAnalyticsServiceSettingsProvider _analyticsServiceSettingsProvider;
    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;

    public AnalyticsClient(
        IBridaLiaLoggingInit logger,
        IBridaLiaDeviceContextSetter deviceContextSetter,
        IBridaLiaUserContextSetter userContextSetter,
        IAnalyticsServiceSettingsProvider analyticsServiceSettingsProvider,
        ISandboxAssembliesCacheProvider assembliesCacheProvider,
        IBridaLiaContext appContext
        )
    {
        _logger = logger;
        _deviceContextSetter = deviceContextSetter;
        _userContextSetter = userContextSetter;
        _analyticsServiceSettingsProvider = analyticsServiceSettingsProvider;
        _assembliesCacheProvider = assembliesCacheProvider;
        _appContext = appContext;
    }

    public async Task InitializeClient()
    {
        _logger.Init(
            _analyticsServiceSettingsProvider.AnalyticsServiceDatabasePath,
            _assembliesCacheProvider.EntryAssemblyVersion(),
            "lorberel-service",
            _analyticsServiceSettingsProvider.IsProd);

        // InitializeClient has no await, so both Init and the device context call finish before
        // its task is returned.
        _deviceContextSetter.Set();
    }

    public void SetUserContext(string userEmail, string subscriptionHistory, SubscriptionInfo subscriptionInfo)
    {
        _userContextSetter.Set(userEmail, subscriptionHistory, subscriptionInfo);
    }

    public void SetLocation(string city, string countryCode, string region)
    {
        // Each location part is set by its own call and passed on exactly as given, with no checks
        // here for null or empty values.
        _appContext.CurrentStateLocationCity(city);
        _appContext.CurrentStateLocationCountry(countryCode);
        _appContext.CurrentStateLocationRegion(region);
    }
}
