/*
 * Event holding a server-change origin and whether the user chose to proceed, both fixed at
 * construction.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Notifications.Popups;

public sealed class ChangeServerProceeded : IBaseEvent
{
    public ChangeServerProceeded(ChangeServerNotificationOrigin origin, bool proceed)
    {
        Origin = origin;
        Proceed = proceed;
    }

    public ChangeServerNotificationOrigin Origin { get; }

    public bool Proceed { get; }
}
