/*
 * Empty IUserJourneyEvent marker whose type, not any field, distinguishes it from others.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Onboarding;

public sealed class OnboardingMeshnetOnAppLaunchToggledOn : IUserJourneyEvent;
