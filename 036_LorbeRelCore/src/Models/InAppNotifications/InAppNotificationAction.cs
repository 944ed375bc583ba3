/*
 * Describes one clickable action of an in-app notification: display names, a disclaimer note, a
 * parameter string and an action type that defaults to OpenWebUrl. The static factories build the
 * common shapes, reusing the name as the extended name with an empty disclaimer.
 */
using System;

namespace LorbeRel.Core.Models.InAppNotifications;

public class InAppNotificationAction
{
    public InAppNotificationAction(
        string name,
        string nameExtended,
        string disclaimerNote,
        string parameters,
        InAppNotificationActionType actionType = InAppNotificationActionType.OpenWebUrl)
    {
        Name = name;
        NameExtended = nameExtended;
        DisclaimerNote = disclaimerNote;
        Parameters = parameters;
        ActionType = actionType;
    }

    public string Name { get; set; }

    public string NameExtended { get; set; }

    public string DisclaimerNote { get; set; }

    public string Parameters { get; set; }

    public InAppNotificationActionType ActionType { get; set; }

    public static InAppNotificationAction CreateApplicationAction(string name, string deeplink)
    {
        return new InAppNotificationAction(name, name, string.Empty, deeplink, InAppNotificationActionType.ApplicationAction);
    }

    public static InAppNotificationAction CreateWebUrlApplicationAction(string name, string deeplink)
    {
        return new InAppNotificationAction(name, name, string.Empty, deeplink, InAppNotificationActionType.OpenWebUrlWithoutParams);
    }

    public static InAppNotificationAction CreateEmptyApplicationAction(string name)
    {
        return new InAppNotificationAction(name, name, string.Empty, string.Empty, InAppNotificationActionType.ApplicationAction);
    }

    /// <summary>
    /// Parameters become the event type's full name and assembly name joined by a comma; for type
    /// A.B.Evt in assembly A.B this gives "A.B.Evt,A.B". Unlike the other factories, NameExtended
    /// and DisclaimerNote default to empty here rather than to the name.
    /// </summary>
    public static InAppNotificationAction CreateApplicationActionFromEvent(string name, Type eventType, string nameExtended = "", string disclaimerNote = "")
    {
        var eventTypeFullName = eventType.FullName;
        var assemblyName = eventType.Assembly.GetName().Name;

        string parameters = $"{eventTypeFullName},{assemblyName}";
        return new InAppNotificationAction(name, nameExtended, disclaimerNote, parameters, InAppNotificationActionType.ApplicationAction);
    }
}
