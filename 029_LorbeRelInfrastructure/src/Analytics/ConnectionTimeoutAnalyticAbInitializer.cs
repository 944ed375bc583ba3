/*
 * After startup, reads the connection-timeout A/B test value and, when the test is active,
 * registers the current user in an analytics testing group keyed by a fixed group ID.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.Infrastructure.Analytics;
public class ConnectionTimeoutAnalyticAbInitializer : IAfterStartup
{
    private readonly IAnalyticsTestingManager _analyticsTestingManager;
    private readonly IAbTestsConfig _abTestsConfig;
    private const string TimeoutGroupID = "ConnectionTimeouts";

    public ConnectionTimeoutAnalyticAbInitializer(IAnalyticsTestingManager analyticsTestingManager, IAbTestsConfig abTestsConfig)
    {
        _analyticsTestingManager = analyticsTestingManager;
        _abTestsConfig = abTestsConfig;
    }

    public async Task OnAfterStartup()
    {
        var percent = await _abTestsConfig.GetConnectionTimeoutAbTestValue();
        // These two values end the method without creating a group; any other value is passed
        // straight to the testing manager.
        if(percent is AbTestingValue.TestDisabled or AbTestingValue.TestOverFeatureEnabled)
        {
            return;
        }

        _analyticsTestingManager.CreateNewTestingGroupForUser(percent, TimeoutGroupID);
    }
}
