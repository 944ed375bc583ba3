/*
 * Event with no data; implementing INotification lets MediatR publish it to notification handlers.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Updates
{
    public sealed class AppShutdownRequestedForUpdateReminder :
        IEvent,
        INotification
    {
    }
}
