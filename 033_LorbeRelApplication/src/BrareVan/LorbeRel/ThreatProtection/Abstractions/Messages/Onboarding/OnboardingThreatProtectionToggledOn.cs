/*
 * An empty event with no fields; publishing an instance is the whole signal.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages.Onboarding;

public sealed class OnboardingThreatProtectionToggledOn : IEvent
{
}
