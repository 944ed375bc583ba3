/*
 * Tags the analytics context with the server rotation A/B group when that test is enabled in the
 * A/B config and a group is assigned. In every other case the context is left unchanged.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.AbTesting;
using BrareVan.LorbeRel.AbTesting.Models;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

namespace LorbeRel.Infrastructure.Analytics;

public class CalroRioProtocolRotationPriorityAbInitializer : IAfterStartup
{
    private readonly IAnalyticsTestingManager _analyticsTestingManager;
    private readonly IOptionsMonitor<AbTestsFeatureConfig> _abTestsConfig;

    private const string TestGroupFormatString = "whisperRetryFlow:{0}";

    public CalroRioProtocolRotationPriorityAbInitializer(
        IAnalyticsTestingManager analyticsTestingManager,
        IOptionsMonitor<AbTestsFeatureConfig> abTestsConfig,
        IUpdateChannelProvider updateChannelProvider)
    {
        _analyticsTestingManager = analyticsTestingManager;
        _abTestsConfig = abTestsConfig;
    }

    public async Task OnAfterStartup()
    {
        // CurrentValue gives the option value at call time, not the value seen when the object was
        // constructed.
        if (!_abTestsConfig.CurrentValue.IsServerRotationTestEnabled)
        {
            return;
        }

        var testGroup = _abTestsConfig.CurrentValue.GetServerRotationTestGroup();
        // When the group is Undefined, nothing is added to the context.
        if (testGroup == AbGroup.Undefined)
        {
            return;
        }

        // The context key is the fixed prefix in the format string followed by the group's string
        // form.
        var testContext = string.Format(TestGroupFormatString, testGroup);
        _analyticsTestingManager.AddGroupToContext(testContext);
    }
}
