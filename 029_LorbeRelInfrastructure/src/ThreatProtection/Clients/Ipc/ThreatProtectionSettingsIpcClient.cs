using System;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using Melranex.Communication.Pipes;
using Melranex.Communication.Pipes.PubSub;
using Microsoft.Extensions.Options;
using SettingsCommands = ThreatProtection.Contracts.SettingsCommands;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Ipc
{
    /// <summary>
    /// Settings, token and Firefox questions to the threat protection service over its ISettingsIpc;
    /// the service's version through its pipe query (SettingsCommands.GetThreatProtectionVersion).
    /// </summary>
    public class ThreatProtectionSettingsIpcClient : ThreatProtectionIpcClientBase<ISettingsIpc>, IThreatProtectionSettingsIpcClient
    {
        private readonly IMapper _mapper;
        private readonly IQuery _query;

        public ThreatProtectionSettingsIpcClient(IOptions<ThreatProtectionServerIpcCallsSettings> settings, IMapper mapper, IQuery query)
            : base(settings)
        {
            _mapper = mapper;
            _query = query;
            _query.TryRegisterDeferredContinuationOf<SettingsCommands.GetThreatProtectionVersion, Version>();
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

        /// <summary>
        /// The service's context comes with its settings (client name and version, paths, build).
        /// </summary>
        public Task InitializeContext(ThreatProtectionSettings settings)
        {
            return SetThreatProtectionSettings(settings);
        }

        /// <summary>
        /// The service's pipe API holds no analytics-context call for categories: only logged.
        /// </summary>
        public Task SetBlockableCategoryContext(BlockableCategory category, bool enabled)
        {
            Log.Info($"Blockable category {category} {(enabled ? "enabled" : "disabled")} (not sent: no such call on the service's pipe)");
            return Task.CompletedTask;
        }

        /// <summary>
        /// The service's pipe API holds no analytics-context call for the location: only logged.
        /// </summary>
        public Task SetLocationContext(string city, string region, string country)
        {
            Log.Info("Location context not sent: no such call on the service's pipe");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Empty when the service does not answer.
        /// </summary>
        public async Task<string> GetThreatProtectionVersion()
        {
            try
            {
                var version = await _query.Query<SettingsCommands.GetThreatProtectionVersion, Version>(new()).ConfigureAwait(false);
                return version?.ToString() ?? string.Empty;
            }
            catch (PipeException e)
            {
                Log.Warn($"Threat protection version query failed: {e.Message}");
                return string.Empty;
            }
        }
    }
}
