/*
 * Event carrying a refreshed content card list. The list reference is stored as given, not copied,
 * so handlers see the caller's instance.
 */
using System.Collections.Generic;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.Braze;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications;

public sealed class BrazeContentCardsRefreshed : IBaseEvent
{
    public BrazeContentCardsRefreshed(IReadOnlyList<BrazeInAppNotificationData> cards)
    {
        Cards = cards;
    }

    public IReadOnlyList<BrazeInAppNotificationData> Cards { get; }
}
