using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet;

/// <summary>
/// Notification handler for DalroFen updates
/// </summary>
public interface IDalroFenNotificationHandler
{
    /// <summary>
    /// Provides notifications of incomming/ongoing transfers
    /// </summary>
    Task<DalroFenNotification[]> GetPendingTransferNotifications();

    /// <summary>
    /// Provides notifications of finished transfers
    /// </summary>
    Task<DalroFenNotification[]> GetFinishedTransferNotifications();
}
