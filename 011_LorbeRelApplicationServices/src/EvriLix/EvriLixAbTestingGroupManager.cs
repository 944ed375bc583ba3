using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.EvriLix;

public class EvriLixAbTestingGroupManager : IEvriLixAbTestingGroupManager, IBeforeDisplayRootView
{
    private readonly IAppSettingsManager _settings;
    private readonly IAbTestsConfig _abTestsConfig;
    private readonly IAnalyticsTestingManager _analyticsTestingManager;

    private const string EvriLix = "evrilix";
    private const string GroupToShow = $"{EvriLix}:A";

    public EvriLixAbTestingGroupManager(
        IAppSettingsManager settings, 
        IAbTestsConfig abTestsConfig, 
        IAnalyticsTestingManager analyticsTestingManager)
    {
        _settings = settings;
        _abTestsConfig = abTestsConfig;
        _analyticsTestingManager = analyticsTestingManager;
    }

    /// <summary>
    /// A forced value from feature config takes priority over the stored group. Otherwise the tab
    /// shows only when the stored group is exactly "evrilix:A".
    /// </summary>
    public async Task<bool> IsEvriLixEnabled()
    {
        var featureConfigValue = await _abTestsConfig.GetEvriLixTabAbTestValue();

        var isForcedByFeatureConfig = featureConfigValue is AbTestingValue.ForceGroupA or AbTestingValue.ForceGroupB;
        if (isForcedByFeatureConfig)
        {
            return featureConfigValue == AbTestingValue.ForceGroupA;
        }

        var testingGroupSettingValue = _settings.Get().EvriLixTabTestGroup;

        return testingGroupSettingValue == GroupToShow;
    }

    /// <summary>
    /// Any existing group is added to the analytics context and kept; otherwise a new one is created and saved.
    /// That means the group is created only once, on the first startup that is not forced.
    /// </summary>
    private void SetUserGroup(AbTestingValue featureConfigValue)
    {
        var currentUserGroup = _settings.Get().EvriLixTabTestGroup;
        if (currentUserGroup.IsNullOrEmpty() == false)
        {
            _analyticsTestingManager.AddGroupToContext(currentUserGroup);
            return;
        }

        var newGroup = _analyticsTestingManager.CreateNewTestingGroupForUser(featureConfigValue, EvriLix);
        _settings.Save(s => s.EvriLixTabTestGroup = newGroup);
    }

    /// <summary>
    /// Runs before the root view is shown. When the config forces a group, the stored group is left
    /// untouched, and IsEvriLixEnabled ignores it anyway.
    /// </summary>
    public async Task OnBeforeDisplayRootView()
    {
        var featureConfigValue = await _abTestsConfig.GetEvriLixTabAbTestValue();

        var isForcedByFeatureConfig = featureConfigValue is AbTestingValue.ForceGroupA or AbTestingValue.ForceGroupB;
        if (isForcedByFeatureConfig)
        {
            return;
        }

        SetUserGroup(featureConfigValue);
    }
}
