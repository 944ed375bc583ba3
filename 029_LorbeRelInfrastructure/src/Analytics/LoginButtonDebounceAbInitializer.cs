/*
 * Runs once startup completes and, if the login button debounce A/B test is enabled in the live
 * feature configuration, adds that test's group to the analytics testing context; a disabled test
 * or an undefined group adds nothing.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;
using LorbeRel.Core.Models.Settings;
using AbTestsFeatureConfig = BrareVan.LorbeRel.AbTesting.Models.AbTestsFeatureConfig;

namespace LorbeRel.Infrastructure.Analytics
{
    public sealed class LoginButtonDebounceAbInitializer : IAfterStartup
    {
        private readonly IAnalyticsTestingManager _analyticsTestingManager;
        /// <summary>
        /// Read through CurrentValue on each call, so the flag and group reflect the configuration
        /// as reloaded at that moment.
        /// </summary>
        private readonly IOptionsMonitor<AbTestsFeatureConfig> _abTestsConfig;
        /// <summary>
        /// The group's string form replaces {0}, giving a context entry prefixed
        /// loginButtonDebounce:.
        /// </summary>
        private const string TestGroupFormatString = "loginButtonDebounce:{0}";

        public LoginButtonDebounceAbInitializer(IAnalyticsTestingManager analyticsTestingManager, IOptionsMonitor<AbTestsFeatureConfig> abTestsConfig)
        {
            _analyticsTestingManager = analyticsTestingManager;
            _abTestsConfig = abTestsConfig;
        }

        public Task OnAfterStartup()
        {
            if (!_abTestsConfig.CurrentValue.IsLoginButtonDebounceTestEnabled)
            {
                return Task.CompletedTask;
            }

            var testGroup = _abTestsConfig.CurrentValue.GetLoginButtonDebounceTestGroup();
            if (testGroup == AbGroup.Undefined)
            {
                return Task.CompletedTask;
            }

            _analyticsTestingManager.AddGroupToContext(string.Format(TestGroupFormatString, testGroup));
            return Task.CompletedTask;
        }
    }    
}
