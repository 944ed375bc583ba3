/*
 * Records that an update was postponed, carrying the UpdateNotificationSource it came from; marked
 * Obsolete.
 */
using LorbeRel.Core.Interfaces.Updates.Models;
using System;

namespace LorbeRel.Core.Messages.Updates
{
    [Obsolete]
    public struct UpdateLaterMessage
    {
        public UpdateLaterMessage(UpdateNotificationSource source)
        {
            Source = source;
        }

        public UpdateNotificationSource Source { get; }
    }
}
