/*
 * Payload-free event that implements IEvent and MediatR INotification, so it can be published to
 * notification handlers.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Onboarding
{
    public sealed class FirefoxProcessFound : IEvent, INotification
    {
        public FirefoxProcessFound()
        {
        }
    }
}
