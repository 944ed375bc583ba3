using System.Threading.Tasks;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Application.Services.NotificationCenter;

/// <summary>
/// Helper used by notification-center processing to filter breach notifications before they are
/// shown.
/// </summary>
internal interface IDarkWebMonitorNotificationProcessingHelper
{
    /// <summary>
    /// Checks if Dark Web Monitor feature is enabled.
    /// </summary>
    /// <returns>Result.</returns>
    Task<bool> IsDarkWebMonitorEnabled();

    /// <summary>
    /// Method checks if breach is relevant for current user email.
    /// </summary>
    /// <param name="payload">Content of notification.</param>
    /// <returns>a boolean value.</returns>
    Task<bool> IsEmailValid(NotificationCenterPayload payload);
}
