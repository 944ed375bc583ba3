/*
 * Attempts to resolve an antivirus warning and reports whether it succeeded.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection.Initiator
{
    public interface IAntivirusWarningResolver
    {
        Task<bool> SuccessfullyResolveAntivirusWarning();
    }

}
