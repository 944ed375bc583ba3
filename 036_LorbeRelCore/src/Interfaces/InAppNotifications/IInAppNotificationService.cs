using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Interfaces.InAppNotifications;

public interface IInAppNotificationService
{
    /// <summary>
    /// Gets the notifications that are stored as serialized JSON data
    /// </summary>
    /// <returns>The collection of current notifications</returns>
    InAppNotificationData[] GetNotifications();

    /// <summary>
    /// Tries to find the notification and adds it to the file cache
    /// </summary>
    /// <param name="inAppNotificationData">Data of the notification to be added</param>
    void AddNotification(InAppNotificationData inAppNotificationData);

    /// <summary>
    /// Adds a notification meant to be shown only once.
    /// </summary>
    void AddOneTimeNotification(InAppNotificationData inAppNotificationData);

    bool NewNotificationAvailable();

    /// <summary>
    /// Same check as NewNotificationAvailable but ignores the given notification, for example one
    /// already on screen.
    /// </summary>
    bool NewNotificationAvailableExceptProvided(InAppNotificationData providedNotificationData);

    void UpdateNotification(InAppNotificationData inAppNotificationData);

    InAppNotificationData GetNotification(string messageId);

    void RemoveNotification(InAppNotificationData inAppNotificationData);

    /// <summary>
    /// Invitation notifications are found by invite token and dark web notifications by email, not
    /// by message id.
    /// </summary>
    void DeleteMeshnetInvitationNotification(string inviteToken);

    void DeleteDarkWebMonitorNotifications(string email);
}
