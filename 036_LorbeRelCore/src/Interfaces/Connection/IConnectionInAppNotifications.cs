using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Connection;
/// <summary>
/// Manages InApp notifications related to connections.
/// </summary>
public interface IConnectionInAppNotifications
{
    /// <summary>
    /// Shows an in-app notification for retry attempts.
    /// </summary>
    /// <param name="fromNoNet">Indicates if the retry attempt is from no internet connection.</param>
    void ShowRetryReconnectInAppNotification(bool fromNoNet);

    /// <summary>
    /// Shows an in-app notification for continuous retry attempts.
    /// </summary>
    void ShowContinuousRetryReconnectInAppNotification();

    /// <summary>
    /// Removes any active reconnect notifications.
    /// </summary>
    Task RemoveActiveReconnectNotification();
}
