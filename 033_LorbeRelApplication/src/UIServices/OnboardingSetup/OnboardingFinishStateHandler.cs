/*
 * Waits two minutes after an OnboardingCompleted message, then publishes an OnboardingV2Completed
 * analytics event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.UIServices.OnboardingSetup
{
    public class OnboardingFinishStateHandler : IEventHandler<OnboardingCompleted>
    {
        private readonly IEventFacade _eventFacade;

        public OnboardingFinishStateHandler(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public async Task Handle(OnboardingCompleted message, CancellationToken cancellationToken)
        {
            // If the token is cancelled during the delay, Task.Delay throws and the event is never
            // published.
            await Task.Delay(TimeSpan.FromMinutes(2), cancellationToken);
            await _eventFacade.PublishAsync(new OnboardingV2Completed(), cancellationToken);
        }
    }
}
