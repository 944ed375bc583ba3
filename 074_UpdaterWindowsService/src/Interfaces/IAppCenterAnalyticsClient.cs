/*
 * Sends analytics events as text messages, optionally tagged with the product they concern.
 */
using System.Threading.Tasks;

namespace UpdaterWindowsService.Interfaces
{
    /// <summary>
    /// Sends analytics events.
    /// </summary>
    public interface IAppCenterAnalyticsClient
    {
        Task SendEvent(string message);

        Task SendEvent(string message, string product);
    }
}
