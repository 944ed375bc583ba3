using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Ipc
{
    /// <summary>
    /// Stand-in: the threat protection service's file protection pipe API (its FileProtectionCommands)
    /// is held by no part, so the service serves no file protection over IPC. Here file protection is
    /// never started: requests are logged, reads are empty, and no scan can be cancelled.
    /// </summary>
    public class FileProtectionIpcClient : IFileProtectionIpcClient
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public Task Start(bool deepScanEnabled)
        {
            _log.Warn("File protection start asked for: the service serves no file protection over IPC");
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            return Task.CompletedTask;
        }

        public Task<bool> IsStarted()
        {
            return Task.FromResult(false);
        }

        public Task SetFilesMonitoringStatus(bool enabled, bool deepScanEnabled)
        {
            return enabled ? Start(deepScanEnabled) : Stop();
        }

        public Task<IEnumerable<FileInScanInfo>> GetNowScanning()
        {
            return Task.FromResult(Enumerable.Empty<FileInScanInfo>());
        }

        public Task<IEnumerable<FileActivityDetails>> GetHistory(int take, int skip)
        {
            return Task.FromResult(Enumerable.Empty<FileActivityDetails>());
        }

        public Task ClearHistory()
        {
            return Task.CompletedTask;
        }

        public Task<bool> CancelScan(Guid scanId)
        {
            return Task.FromResult(false);
        }

        public Task SetDeepScanStatus(bool enabled)
        {
            return Task.CompletedTask;
        }

        public Task SetDeviceLocationCountry(string country)
        {
            return Task.CompletedTask;
        }

        public Task<int> GetScannedMalwareCount()
        {
            return Task.FromResult(0);
        }
    }
}
