using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Infrastructure.Logging;

/// <summary>
/// The log outputs of a process, each for the loggers a name pattern selects; a final rule keeps
/// its loggers out of the rules added after it.
/// </summary>
public interface ILogConfigurator
{
    /// <summary>QA builds write the full call site of each line.</summary>
    void SetQaMode(bool isQa);

    void ToConsole(LogLevel logLevel);

    void ToMemory(LogLevel logLevel, string loggerNamePattern, bool isFinal = false);

    void ToFile(LogLevel logLevel, string filePath, string loggerNamePattern, bool isFinal = false);
}
