using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

/// <summary>
/// Multi-factor authentication state of the signed-in account.
/// </summary>
public interface IMfaService
{
    Task RefreshMfaStatus();

    /// <summary>
    /// The page where the user manages MFA, or null when it cannot be obtained.
    /// </summary>
    Task<string?> GetMfaUrlOrDefault();
}
