using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Deprecation;

/// <summary>
/// Service for checking if the currently used version is deprecated.
/// </summary>
public interface IAppDeprecationService
{
    /// <summary>
    /// Checks if the running application is no longer supported (version, OS version or build number).
    /// </summary>
    Task<bool> DeprecationCheck();
}
