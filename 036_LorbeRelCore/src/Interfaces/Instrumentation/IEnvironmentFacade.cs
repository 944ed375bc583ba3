namespace LorbeRel.Core.Interfaces.Instrumentation;

/// <summary>
/// Reads environment variables and the OS build number.
/// </summary>
public interface IEnvironmentFacade
{
    string GetVariable(string variableName);

    /// <summary>
    /// Gets current windows build number of the OS. Build number
    /// versioning started at Vista 6.0.6000 (internal version).
    /// </summary>
    int WindowsBuildNumber { get; }
}
