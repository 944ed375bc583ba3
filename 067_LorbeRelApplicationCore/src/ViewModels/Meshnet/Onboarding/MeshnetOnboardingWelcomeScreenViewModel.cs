/*
 * Screen for the welcome step, which subscribes itself to the injected event facade during
 * construction.
 */
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Onboarding;

public class MeshnetOnboardingWelcomeScreenViewModel : ThemeAwareScreen
{
    public MeshnetOnboardingWelcomeScreenViewModel(IEventFacade eventFacade)
    {
        eventFacade.Subscribe(this);
    }
}
