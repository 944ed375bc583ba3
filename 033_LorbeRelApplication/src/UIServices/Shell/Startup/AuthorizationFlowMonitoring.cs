/*
 * Before the root view is shown, asks the feature config whether the new authorization flow is
 * enabled. It then places the user in the matching A/B testing group, "newAuthFlow" or
 * "oldAuthFlow", with AbTestingValue.None.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;
using LorbeRel.Core.Interfaces.FeatureConfig;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Shell.Startup
{
    public class AuthorizationFlowMonitoring : IBeforeDisplayRootView
    {
        private const string NewAuthorizationFlowGroupId = "newAuthFlow";
        private const string OldAuthorizationFlowGroupId = "oldAuthFlow";

        private readonly IFeatureConfigFacade featureConfig;
        private readonly IAnalyticsTestingManager analyticsTestingManager;

        public AuthorizationFlowMonitoring(
            IFeatureConfigFacade featureConfig,
            IAnalyticsTestingManager analyticsTestingManager)
        {
            this.featureConfig = featureConfig;
            this.analyticsTestingManager = analyticsTestingManager;
        }

        public async Task OnBeforeDisplayRootView()
        {
            // CancellationToken.None means this check cannot be cancelled from here.
            var isNewAuthFlowEnabled = await featureConfig.IsNewAuthFlowEnabled(CancellationToken.None);

            analyticsTestingManager.CreateNewTestingGroupForUser(AbTestingValue.None, isNewAuthFlowEnabled ? NewAuthorizationFlowGroupId : OldAuthorizationFlowGroupId);
        }
    }
}
