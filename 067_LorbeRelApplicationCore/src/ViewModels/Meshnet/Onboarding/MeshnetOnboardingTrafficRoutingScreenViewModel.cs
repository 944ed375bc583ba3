/*
 * Screen for the last onboarding step, adding nothing to its base class.
 */
namespace LorbeRel.Application.Core.ViewModels.Meshnet.Onboarding;

public class MeshnetOnboardingTrafficRoutingScreenViewModel : ThemeAwareScreen
{
}
