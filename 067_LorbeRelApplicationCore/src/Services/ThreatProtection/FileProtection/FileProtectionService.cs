/*
 * Exposes the file protection client through IFileProtectionService, forwarding each call
 * unchanged and awaiting it, so results and exceptions from the client reach the caller as they
 * are.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.MalwareDetection;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Application.Core.Services.ThreatProtection.FileProtection
{
    public class FileProtectionService : IFileProtectionService
    {
        private readonly IFileProtectionClient _fileProtectionClient;

        public FileProtectionService(IFileProtectionClient fileProtectionClient)
        {
            _fileProtectionClient = fileProtectionClient;
        }

        public async Task<bool> FileProtectionIsRunning()
        {
            return await _fileProtectionClient.IsStarted();
        }

        public async Task<IEnumerable<FileInScanInfo>> GetNowScanning()
        {
            return await _fileProtectionClient.GetNowScanning();
        }
        /// <summary>
        /// take and skip are passed through in the same order, and paging is left to the client.
        /// </summary>
        public async Task<IEnumerable<FileActivityDetails>> GetHistory(int take, int skip)
        {
            return await _fileProtectionClient.GetHistory(take, skip);
        }

        public async Task ClearFileHistory()
        {
            await _fileProtectionClient.ClearHistory();
        }

        public async Task CancelScan(Guid scanId)
        {
            await _fileProtectionClient.CancelScan(scanId);
        }
    }
}
