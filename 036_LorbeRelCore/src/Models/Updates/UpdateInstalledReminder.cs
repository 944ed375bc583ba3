/*
 * Event with no data that MediatR can publish as a notification.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Updates
{
    public sealed class UpdateInstalledReminder :
        IEvent,
        INotification
    {
    }
}
