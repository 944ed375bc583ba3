using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.NotificationCenter
{
    /// <summary>A service for the NotificationCenter . </summary>
    public interface INotificationCenterApiClient
    {
        /// <summary>Determines whether to use new sne contract or not .</summary>
        /// <returns>A <see cref="OptIn" /> to determine whether to use new sne contract or not .</returns>
        Task<Result<OptIn>> GetOptInData(string appUserId, CancellationToken token = default);
    }
}
