namespace BrareVan.LorbeRel.Infrastructure.States.Processes;

/// <summary>
/// Tracks which of the suite's processes are running, by their short names ("app", "svc", "tp").
/// </summary>
public interface IPidStateMonitoring
{
    bool IsAppRunning(string shortName);

    /// <summary>
    /// Names this process and the processes whose state it watches.
    /// </summary>
    void SetAppShortName(string shortName, string[] watchedShortNames);
}
