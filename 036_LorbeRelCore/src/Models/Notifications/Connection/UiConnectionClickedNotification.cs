/*
 * Event naming a clicked UI connection item and its parent. The one-argument constructor sets
 * ParentName to an empty string rather than null.
 */
namespace LorbeRel.Core.Models.Notifications.Connection;

public class UiConnectionClickedNotification : Event
{
    public UiConnectionClickedNotification(string parentName, string name)
    {
        ParentName = parentName;
        Name = name;
    }

    public UiConnectionClickedNotification(string name) : this(string.Empty, name) { }
    public string ParentName { get; }
    public string Name { get; }
}
