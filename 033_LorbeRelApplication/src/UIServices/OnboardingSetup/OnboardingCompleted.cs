/*
 * Data-free event type that can travel as a messaging event through IBaseEvent.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.UIServices.OnboardingSetup
{
    public class OnboardingCompleted : IBaseEvent
    {
    }
}
