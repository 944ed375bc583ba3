/*
 * Screen view model with no logic of its own beyond its themed base.
 */
namespace LorbeRel.Application.Core.ViewModels.Meshnet.Onboarding
{
    public class MeshnetOnboardingAddressesExplanationScreenViewModel : ThemeAwareScreen
    {
        public MeshnetOnboardingAddressesExplanationScreenViewModel()
        {
        }
    }
}
