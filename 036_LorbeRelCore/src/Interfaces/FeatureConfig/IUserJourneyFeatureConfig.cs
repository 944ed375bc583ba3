using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.FeatureConfig;
/// <summary>
/// Feature flag for user journey tracking.
/// </summary>
public interface IUserJourneyFeatureConfig
{
    /// <summary>
    /// Used for user journey analytics
    /// </summary>
    Task<bool> IsUserJourneyTrackingFeatureEnabled(CancellationToken ct = default);
}
