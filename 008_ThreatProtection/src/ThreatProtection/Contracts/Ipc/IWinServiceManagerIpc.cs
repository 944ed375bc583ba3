/*
 * Declares one asynchronous IPC Stop call that returns a CommandResponseDto.
 */
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtection.Contracts.Ipc
{
    public interface IWinServiceManagerIpc
    {
        Task<CommandResponseDto> Stop();
    }
}
