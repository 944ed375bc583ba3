using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Deprecation;

/// <summary>
/// Provides methods for update download approached through deprecation flow.
/// </summary>
public interface IDeprecatedUpdateStateProvider
{
    /// <summary>
    /// Resets the deprecation update state; SetStarted marks it as begun.
    /// </summary>
    void SetNotStarted();

    /// <summary>
    /// Call when an update starts from the deprecation flow so that
    /// IsUpdateInitiatedFromDeprecation returns true.
    /// </summary>
    void SetStarted();

    /// <summary>
    /// Checks if the Update was initiated through deprecation flow.
    /// </summary>
    bool IsUpdateInitiatedFromDeprecation();
}

/// <summary>
/// Service for checking if the currently ongoing update is through deprecation flow.
/// </summary>
public interface IDeprecationUpdateChecker
{
    /// <summary>
    /// Checks if the Update was initiated through deprecation flow.
    /// </summary>
    Task<bool> IsDeprecatedUpdateInProgress();
}
