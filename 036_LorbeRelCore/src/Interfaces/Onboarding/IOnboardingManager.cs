/*
 * Contract for finishing onboarding. It saves the chosen features, checks auto-connect among them,
 * marks onboarding complete, and opens the policy, terms and Meshnet pages.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Onboarding;

public interface IOnboardingManager
{
    Task SaveSettings(IEnumerable<IOnboardingFeature> onboardingFeatures);

    bool IsAutoConnectEnabled(IEnumerable<IOnboardingFeature> onboardingFeatures);

    void SetOnboardingAsCompleted();

    Task OpenPrivacyPolicy();

    Task OpenTermsOfService();

    Task OpenLearnMoreMeshnet();
}
