using System.Threading.Tasks;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Application.UIServices.Dashboards
{
    /// <summary>
    /// Threat protection state as the dashboard card shows it.
    /// </summary>
    public interface IDashboardThreatProtectionStateManager
    {
        Task<bool> IsFeatureOn();
        Task<bool> IsSubFeatureOn(ThreatProtectionFeatureType featureType);
        Task StartAllFeatures();
    }
}
