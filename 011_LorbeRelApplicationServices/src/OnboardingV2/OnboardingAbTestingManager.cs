 /*
  * Decides whether the user sees onboarding V2 from the A/B test value in configuration. Fixed
  * Disabled or Enabled values answer directly. Any other value puts the user into a persisted test
  * group: a stored group is reused and added to the analytics context, otherwise the analytics
  * manager creates one and app settings save it. The user sees V2 only when the stored group
  * matches the group-A constant.
  */
 using System.Threading.Tasks;
 using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;
 using LorbeRel.Core.Interfaces.FeatureConfig;
 using LorbeRel.Core.Interfaces.Settings;
 using LorbeRel.Shared;
 
 namespace LorbeRel.Application.Services.OnboardingV2
 {
   public class OnboardingAbTestingManager : IOnboardingAbTestingManager
   {
     private readonly IAbTestsConfig _abTestsConfig;
     private const string OnboardingV2 = nameof(OnboardingV2);
     /// <summary>
     /// Resolves to "OnboardingV2:A", so only users whose stored group is exactly this string get
     /// V2 while the test runs.
     /// </summary>
     private const string GroupToShow = $"{OnboardingV2}:A";
     private readonly IAppSettingsManager _appSettings;
     private readonly IAnalyticsTestingManager _analyticsTestingManager;
 
     public OnboardingAbTestingManager(
       IAbTestsConfig abTestsConfig,
       IAnalyticsTestingManager analyticsTestingManager,
       IAppSettingsManager appSettings)
     {
       this._abTestsConfig = abTestsConfig;
       this._analyticsTestingManager = analyticsTestingManager;
       this._appSettings = appSettings;
     }
 
     public async Task<bool> IsOnboardingV2Enabled()
     {
       AbTestingValue featureConfigValue = await this._abTestsConfig.GetOnboardingV2AbTestValue();
 
       // These two values skip group handling and analytics entirely; every other value means the
       // test is running.
       if (featureConfigValue == AbTestingValue.Disabled || featureConfigValue == AbTestingValue.Enabled)
       {
           return featureConfigValue == AbTestingValue.Enabled;
       }
 
       // Must run before the read below: on a first run it saves the new group, which the
       // comparison then reads from settings.
       this.SetUserGroup(featureConfigValue);
       return this._appSettings.Get().OnboardingV2TestGroup == GroupToShow;
     }
 
     private void SetUserGroup(AbTestingValue featureConfigValue)
     {
       string currentValue = this._appSettings.Get().OnboardingV2TestGroup;
 
       // An existing group is added to the analytics context and kept; a null or empty value is
       // skipped.
       if (!currentValue.IsNullOrEmpty())
       {
         this._analyticsTestingManager.AddGroupToContext(currentValue);
         return;
       }
 
       // Otherwise a new group is created and saved.
       string newGroup = this._analyticsTestingManager.CreateNewTestingGroupForUser(featureConfigValue, OnboardingV2);
 
       this._appSettings.Save(s => s.OnboardingV2TestGroup = newGroup);
     }
   }
 }
