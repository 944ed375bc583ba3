/*
 * Event holding the origin of a shown server-change prompt.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Notifications.Popups;

public sealed class ChangeServerShown : IBaseEvent
{
    public ChangeServerNotificationOrigin Origin { get; }

    public ChangeServerShown(ChangeServerNotificationOrigin origin)
    {
        Origin = origin;
    }
}
