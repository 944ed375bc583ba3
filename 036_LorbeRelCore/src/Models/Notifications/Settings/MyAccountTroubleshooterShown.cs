/*
 * Analytics event for the My Account troubleshooter being shown. It is reported as a tab or screen
 * shown, from settings_tab, with the given name as the item and no value.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Settings;

public sealed class MyAccountTroubleshooterShown : IAnalyticsEvent
{
    public string Name { get; }

    public MyAccountTroubleshooterShown(string name)
    {
        Name = name;
    }

    public string FromReference =>  "settings_tab";

    public string ItemName => Name;

    public object Value => null;

    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.TabOrScreenShown;
}
