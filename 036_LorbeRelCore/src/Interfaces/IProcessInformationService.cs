using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Process;

namespace LorbeRel.Core.Interfaces;

/// <summary>
/// Looks up the processes running on the machine.
/// </summary>
public interface IProcessInformationService
{
    IEnumerable<ActiveProcess> FindProcesses(bool showAllProcesses = false);

    /// <summary>
    /// Null when no process of that name runs.
    /// </summary>
    int? GetProcessIdFromProcessName(string processName);

    /// <summary>
    /// The service's crash reports carry it: this process's private memory and the machine's memory in use.
    /// </summary>
    Task<string> GetRamUsageWithCurrentProcess();
}
