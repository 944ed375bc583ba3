using System.Threading.Tasks;

namespace BrareVan.UI.Aurora.Controls.Notifications;

/// <summary>
/// Queues notices for the notification areas: Show queues one, ShowNext shows the next queued one,
/// CloseNotification closes the notice with that id.
/// </summary>
public interface INotificationManager
{
    Task Show(INotificationMessage message);

    Task ShowNext();

    Task CloseNotification(string id);
}
