/*
 * Settings event with four strings set at construction. Only Category can be reassigned later;
 * action, deeplink action and tab name are read-only.
 */
namespace LorbeRel.Core.Models.Notifications.Settings;

public class SettingsTabClickedNotification : Event
{
    public SettingsTabClickedNotification(string category, string action, string deeplinkAction, string tabName)
    {
        Category = category;
        Action = action;
        DeeplinkAction = deeplinkAction;
        TabName = tabName;
    }

    public string Category { get; set; }
    public string Action { get; }
    public string DeeplinkAction { get; }
    public string TabName { get; }
}
