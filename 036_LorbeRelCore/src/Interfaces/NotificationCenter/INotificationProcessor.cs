using System.Threading.Tasks;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Interfaces.NotificationCenter
{
    /// <summary>
    /// Handles the notification center messages it accepts; every processor that accepts a message
    /// runs, unless one of them is exclusive.
    /// </summary>
    public interface INotificationProcessor
    {
        /// <summary>
        /// An exclusive processor that accepts a message keeps the non-exclusive ones from running.
        /// None of the processors is exclusive unless it says so.
        /// </summary>
        bool IsExclusive => false;

        bool CanProcess(NotificationCenterPayload payload);

        Task Process(NotificationCenterPayload payload);
    }
}
