using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings;

/// <summary>
/// Startup and uptime figures, service states and call counts attached to analytics and crash
/// reports.
/// </summary>
public interface IAppHealthStatisticsProvider
{
    int AppStartupTimeInMilliSeconds();

    int AppStartupTimeInSeconds();

    int AppStartupTimeFromUserLogonInSeconds();

    int AppUptimeInSeconds();

    int AppUptimeInMinutes();

    int OsUptimeInMinutes(int tickCount);

    bool? IsAppStartedAfterUpdate();

    Task<bool> IsInternetConnectionOn(string host);

    string LastInAppServiceStatus();

    string CurrentLorbeRelServiceStatus();

    string CurrentThreatProtectionServiceStatus();

    int GetConnectionCallsCount();
}
