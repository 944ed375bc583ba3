using System.Threading.Tasks;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Messages.InAppNotifications;

/// <summary>
/// The details page of an in-app notification, with up to two action buttons.
/// </summary>
public interface IInAppNotificationDetails
{
    InAppNotificationData NotificationData { get; }

    bool PrimaryActionExists { get; }

    bool SecondaryActionExists { get; }

    InAppNotificationAction? PrimaryAction { get; }

    InAppNotificationAction? SecondaryAction { get; }

    Task RaisePrimaryActionEvent();

    Task RaiseSecondaryActionEvent();
}
