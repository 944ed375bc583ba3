using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    /// <summary>
    /// Keeps the threat protection service's analytics settings (location, enabled categories) current.
    /// </summary>
    public interface IThreatProtectionAnalyticsSettingsManager
    {
        Task Init(ThreatProtectionSettings settings);
        Task UpdateAnalyticsLocation();
        Task SetAnalyticsBlockableCategory(BlockableCategory category, bool enabled);
    }
}
