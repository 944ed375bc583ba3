using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;

namespace LorbeRel.Core.Models.Notifications.Settings;

/// <summary>
/// Analytics event for a button on a My Account troubleshooter screen: the screen is the source,
/// the button the item.
/// </summary>
public sealed class MyAccountTroubleshooterButtonClicked : IAnalyticsEvent
{
    public MyAccountTroubleshooterButtonClicked(string name, string buttonName)
    {
        Name = name;
        ButtonName = buttonName;
    }

    public string Name { get; }

    public string ButtonName { get; }

    public string FromReference => Name;

    public string ItemName => ButtonName;

    public object Value => null;

    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Button;
}
