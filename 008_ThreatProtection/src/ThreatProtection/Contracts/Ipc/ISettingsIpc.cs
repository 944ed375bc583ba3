/*
 * Declares the asynchronous settings calls available over IPC; two return a CommandResponseDto and
 * one returns a plain bool.
 */
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtection.Contracts.Ipc
{
    public interface ISettingsIpc
    {
        Task<CommandResponseDto> SetThreatProtectionSettings(ThreatProtectionSettingsDto protectionSettings);
        Task<CommandResponseDto> UpdateToken(string accessToken);
        Task<bool> FirefoxForUserShouldBeClosed(string userName, string domainName);
    }
}
