/*
 * Auto-connect security feature that can be turned on, toggled to a given state, and checked for
 * whether it is blocked.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.SecurityScore
{
    public interface IAutoConnectSecurityFeature : ISecurityFeature
    {
        void TurnOn();
        Task ToggleFeatureStatus(bool enable);
        Task<bool> IsBlocked();
    }
}
