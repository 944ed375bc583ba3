using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.SecurityScore
{
    /// <summary>  Security score feature interface representing ability to perform Dark Web Monitor service </summary>
    public interface IDarkWebMonitorSecurityFeature : ISecurityFeature
    {
        /// <summary>
        /// Switches the feature on only; use ToggleFeatureStatus to switch it either way.
        /// </summary>
        Task EnableDarkWebMonitor();

        /// <summary>
        /// Pass true to turn the monitor on and false to turn it off.
        /// </summary>
        Task ToggleFeatureStatus(bool enable);

        /// <summary> Whether DWM feature is enabled or not</summary>
        /// <returns>Whether DWM feature is enabled or not</returns>
        Task<bool> GetStatus();
    }
}
