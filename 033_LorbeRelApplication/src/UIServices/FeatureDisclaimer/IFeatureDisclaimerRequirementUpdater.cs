/*
 * Receives notice that walkthrough requirements have changed.
 */
namespace LorbeRel.Application.UIServices.FeatureDisclaimer
{
    public interface IFeatureDisclaimerRequirementUpdater
    {
        void HandleWalkthroughRequirementsChanged();
    }
}
