/*
 * Not derived from Event; it stamps its own UTC time at construction. The alias pins IBaseEvent to
 * the LorbeRel interface.
 */
using System;
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

namespace LorbeRel.Core.Models.Notifications.Login;

public class MFAFinished : IBaseEvent
{
    public MFAFinished()
    {
        TimeStamp = DateTime.UtcNow;
    }

    public DateTime TimeStamp { get; }
}
