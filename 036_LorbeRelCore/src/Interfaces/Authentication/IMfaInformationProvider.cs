/*
 * Asynchronously reports the user's multifactor authentication status as a
 * MultifactorAuthenticationStatus.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Interfaces.Authentication
{
    public interface IMfaInformationProvider
    {
        Task<MultifactorAuthenticationStatus> GetMfaAuthenticationStatus();
    }
}
