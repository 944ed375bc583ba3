/*
 * Analytics event for a button click whose item name depends on the update notification source.
 * The reference is always "settings_tab", the value is always null and the item type is always
 * Button.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Updates.Models;

namespace LorbeRel.Core.Models.Notifications.Popups;

public sealed class UpdateNowClicked : IAnalyticsEvent
{
    public UpdateNowClicked(UpdateNotificationSource updateSource)
    {
        UpdateSource = updateSource;
    }

    public UpdateNotificationSource UpdateSource { get; }

    public string FromReference => "settings_tab";
    /// <summary>
    /// Computed on each read from UpdateSource, which cannot change after construction.
    /// </summary>
    public string ItemName => GetItemName(UpdateSource);
    public object Value => null;
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Button;

    private static string GetItemName(UpdateNotificationSource updateSource)
    {
        // Legacy yields "update_now_old", and every other source yields "update_now".
        return updateSource == UpdateNotificationSource.Legacy ? "update_now_old" : "update_now";
    }
}
