/*
 * Sends file protection requests to the threat protection service as pipe commands, which have no
 * reply, and queries, which have a typed reply. Replies are mapped into core models with
 * AutoMapper. No state is kept here, and each method is one command or one query. The exceptions
 * are the scan list, which is always empty, and the device country, which is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using Melranex.Communication.Pipes.PubSub;
using ThreatProtection.Contracts.FileProtection;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Ipc
{
    /// <summary>
    /// File protection in the threat protection service over its pipe commands and queries
    /// (FileProtectionCommands, which the service's FileProtectionIpc takes).
    /// </summary>
    public class FileProtectionIpcClient : IFileProtectionIpcClient
    {
        /// <summary>
        /// Logger named after the class; only SetDeviceLocationCountry uses it.
        /// </summary>
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly ICommandSource _commands;
        private readonly IQuery _query;
        private readonly IMapper _mapper;

        public FileProtectionIpcClient(ICommandSource commands, IQuery query, IMapper mapper)
        {
            _commands = commands;
            _query = query;
            _mapper = mapper;
        }

        public Task Start(bool deepScanEnabled)
        {
            return _commands.Command(new FileProtectionCommands.Start { DeepScanEnabled = deepScanEnabled });
        }

        public Task Stop()
        {
            return _commands.Command(new FileProtectionCommands.Stop());
        }

        public Task<bool> IsStarted()
        {
            return _query.Query<FileProtectionCommands.GetCurrentState, bool>(new FileProtectionCommands.GetCurrentState());
        }

        public Task SetFilesMonitoringStatus(bool enabled, bool deepScanEnabled)
        {
            // Turning on sends Start with the deep scan flag. Turning off sends Stop and ignores
            // deepScanEnabled.
            return enabled ? Start(deepScanEnabled) : Stop();
        }

        /// <summary>
        /// The service's pipe has no query of the files in scan: none are reported.
        /// </summary>
        public Task<IEnumerable<FileInScanInfo>> GetNowScanning()
        {
            return Task.FromResult(Enumerable.Empty<FileInScanInfo>());
        }

        public async Task<IEnumerable<LorbeRel.Core.Models.ThreatProtection.FileActivityDetails>> GetHistory(int take, int skip)
        {
            // The reply is the contracts' FileActivityDetails array, which has the same name as
            // the core model, hence the fully qualified names. Take and Skip are passed through
            // unchanged.
            var history = await _query.Query<FileProtectionCommands.GetHistory, global::ThreatProtection.Contracts.FileProtection.FileActivityDetails[]>(
                new FileProtectionCommands.GetHistory { Take = take, Skip = skip }).ConfigureAwait(false);
            // Converts the reply element by element into the core FileActivityDetails, by whatever
            // map the configured AutoMapper profile defines.
            return _mapper.Map<IEnumerable<LorbeRel.Core.Models.ThreatProtection.FileActivityDetails>>(history);
        }

        public Task ClearHistory()
        {
            return _commands.Command(new FileProtectionCommands.ClearHistory());
        }

        /// <summary>
        /// The service's pipe stops the running system scan, whichever it is.
        /// </summary>
        public async Task<bool> CancelScan(Guid scanId)
        {
            // scanId is never sent, because StopSystemScan carries no id. True is returned once
            // the command completes, whichever scan was running.
            await _commands.Command(new FileProtectionCommands.StopSystemScan()).ConfigureAwait(false);
            return true;
        }

        public Task SetDeepScanStatus(bool enabled)
        {
            return _commands.Command(new FileProtectionCommands.SetDeepScanStatus { Enabled = enabled });
        }

        /// <summary>
        /// The service's pipe has no call for the device's country: only logged.
        /// </summary>
        public Task SetDeviceLocationCountry(string country)
        {
            _log.Info("Device country not sent: no such call on the service's pipe");
            return Task.CompletedTask;
        }

        public async Task<int> GetScannedMalwareCount()
        {
            var statistics = await _query.Query<FileProtectionCommands.GetFileProtectionStatistics, FileProtectionStatistics>(
                new FileProtectionCommands.GetFileProtectionStatistics()).ConfigureAwait(false);
            // A null statistics reply counts as zero detected malware.
            return statistics?.DetectedMalwareCount ?? 0;
        }
    }
}
