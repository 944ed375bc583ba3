using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.SecurityScore
{
    /// <summary>  Security score feature interface representing ability to perform Internet/Vpn Kill Switch service </summary>
    public interface IInternetKillSwitchSecurityFeature : ISecurityFeature
    {
        /// <summary>
        /// Switches the feature on only; ToggleFeatureStatus can switch it either way.
        /// </summary>
        Task TurnOn();

        Task ToggleFeatureStatus(bool enable);
    }
}
