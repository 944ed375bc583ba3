/*
 * Declares one asynchronous IPC call, MonitorProcessMemoryAllocation, which returns a
 * CommandResponseDto.
 */
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtection.Contracts.Ipc
{
    public interface IUtilitiesIpc
    {
        Task<CommandResponseDto> MonitorProcessMemoryAllocation();
    }
}
