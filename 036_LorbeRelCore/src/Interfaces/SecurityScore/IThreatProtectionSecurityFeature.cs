/*
 * Threat protection security feature whose TurnOn reports success as a bool, and which also
 * reports whether its intro was shown.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.SecurityScore
{
    public interface IThreatProtectionSecurityFeature : ISecurityFeature
    {
        Task<bool> TurnOn();
        Task TurnOff();
        bool IsThreatProtectionIntroShowed();
    }
}
