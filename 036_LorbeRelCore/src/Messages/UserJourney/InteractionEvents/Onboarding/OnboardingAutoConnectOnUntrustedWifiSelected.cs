/*
 * Empty user-journey event with no payload; only its type identifies it.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Onboarding;

public sealed class OnboardingAutoConnectOnUntrustedWifiSelected : IUserJourneyEvent
{
}
