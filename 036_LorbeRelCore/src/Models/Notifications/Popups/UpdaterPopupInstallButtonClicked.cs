/*
 * Obsolete analytics event for a button click whose item name is fixed as "proceed_install" and
 * whose from-reference varies with the notification source. The value is always null and the item
 * type is always Button.
 */
using System;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Updates.Models;

namespace LorbeRel.Core.Models.Notifications.Popups;

// Remove when updater service is fully operational and we no longer need sandbox fallback \o/
[Obsolete("Remove when updater service is fully operational and we no longer need sandbox fallback \\o/")]
public sealed class UpdaterPopupInstallButtonClicked : IAnalyticsEvent
{
    public UpdaterPopupInstallButtonClicked(UpdateNotificationSource source)
    {
        Source = source;
    }

    public UpdateNotificationSource Source { get; }

    /// <summary>
    /// Recomputed on each read, but Source never changes after construction, so the result stays
    /// the same.
    /// </summary>
    public string FromReference => GetFromReference(Source);
    public string ItemName => "proceed_install";
    public object Value => null;
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Button;

    private static string GetFromReference(UpdateNotificationSource source)
    {
        // Legacy maps to "updater_popup_old", and any other source, including values the enum does
        // not name, maps to "updater_popup".
        return source == UpdateNotificationSource.Legacy ? "updater_popup_old" : "updater_popup";
    }
}
