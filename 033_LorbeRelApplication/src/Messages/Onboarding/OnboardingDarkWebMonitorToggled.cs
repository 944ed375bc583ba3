/*
 * Event carrying whether the dark web monitor was switched on or off during onboarding.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.Messages.Onboarding;
public record OnboardingDarkWebMonitorToggled(bool IsEnabled) : IBaseEvent;
