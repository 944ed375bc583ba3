/*
 * Event holding a clicked link and an analytics key. The link is fixed, but the key can still be
 * replaced after construction.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

namespace LorbeRel.Core.Models.Notifications.Other;

public sealed class InAppNotificationHyperlinkClicked : IBaseEvent
{
    public string Link { get; }
    public string AnalyticsKey { get; set; }

    public InAppNotificationHyperlinkClicked(
        string link,
        string key)
    {
        Link = link;
        AnalyticsKey = key;
    }
}
