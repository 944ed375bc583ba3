/*
 * Contract for fetching a multifactor authentication status asynchronously, with no parameters and
 * no cancellation.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Interfaces.Authentication;

public interface IMFAInformationProvider
{
    Task<MultifactorAuthenticationStatus> GetMFAAuthenticationStatus();
}
