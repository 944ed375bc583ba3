using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using Microsoft.Extensions.Options;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Ipc
{
    /// <summary>
    /// Settings, token and Firefox questions to the threat protection service over its ISettingsIpc.
    /// </summary>
    public class ThreatProtectionSettingsIpcClient : ThreatProtectionIpcClientBase<ISettingsIpc>, IThreatProtectionSettingsIpcClient
    {
        private readonly IMapper _mapper;

        public ThreatProtectionSettingsIpcClient(IOptions<ThreatProtectionServerIpcCallsSettings> settings, IMapper mapper)
            : base(settings)
        {
            _mapper = mapper;
        }

        public Task SetThreatProtectionSettings(ThreatProtectionSettings settings)
        {
            var dto = _mapper.Map<ThreatProtectionSettingsDto>(settings);
            return Command(c => c.SetThreatProtectionSettings(dto));
        }

        public Task UpdateToken(string token)
        {
            return Command(c => c.UpdateToken(token));
        }

        public Task<bool> FirefoxForUserShouldBeClosed(string userName, string domainName)
        {
            return Call(c => c.FirefoxForUserShouldBeClosed(userName, domainName));
        }
    }
}
