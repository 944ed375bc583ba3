using System.Threading.Tasks;
using Microsoft.AppCenter;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.AppCenterToggler;

/// <summary>
/// Once the service has started, turns App Center on only when its crash reporting is switched on
/// in the feature configuration and the user allows usage data to be sent.
/// </summary>
public class ServiceAppCenterToggler(ISharedFeatureConfig featureConfig, IErrorHandlerSettings errorHandlerSettings) : IAfterStartup
{
    public async Task OnAfterStartup()
    {
        var enabled = await featureConfig.IsAppCenterCrashReportingEnabled().ConfigureAwait(false)
                      && errorHandlerSettings.CanSendUsageData();
        await AppCenter.SetEnabledAsync(enabled).ConfigureAwait(false);
    }
}
