using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtection.Contracts.Ipc
{
    /// <summary>
    /// Served by the app: the service sends each file activity event through it.
    /// </summary>
    public interface IFileProtectionEventsIpc
    {
        Task Send(FileActivityEventDto activityEvent);
    }
}
