/*
 * After startup, adds the route reapply A/B group to the analytics context when the test is
 * enabled and a group other than Undefined is assigned.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.AbTesting;
using BrareVan.LorbeRel.AbTesting.Models;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

namespace LorbeRel.Infrastructure.Analytics;

public sealed class RouteReapplyAbInitializer : IAfterStartup
{
    private readonly IAnalyticsTestingManager _analyticsTestingManager;
    private readonly IOptionsMonitor<AbTestsFeatureConfig> _abTestsConfig;

    private const string TestGroupFormatString = "routeReapply:{0}";

    public RouteReapplyAbInitializer(
        IAnalyticsTestingManager analyticsTestingManager,
        IOptionsMonitor<AbTestsFeatureConfig> abTestsConfig)
    {
        _analyticsTestingManager = analyticsTestingManager;
        _abTestsConfig = abTestsConfig;
    }

    /// <summary>
    /// The work is done synchronously and a completed task is returned, so callers awaiting it
    /// finish at once.
    /// </summary>
    public Task OnAfterStartup()
    {
        if (!_abTestsConfig.CurrentValue.IsRouteReapplyTestEnabled)
        {
            return Task.CompletedTask;
        }

        var testGroup = _abTestsConfig.CurrentValue.GetRouteReapplyTestGroup();
        if (testGroup == AbGroup.Undefined)
        {
            return Task.CompletedTask;
        }

        // The context key is the fixed route reapply prefix followed by the group's string form.
        var testContext = string.Format(TestGroupFormatString, testGroup);
        _analyticsTestingManager.AddGroupToContext(testContext);
        return Task.CompletedTask;
    }
}
