/*
 * Passes UI requests straight to the file protection client: running status, files being scanned
 * now, paged history, clearing history, cancelling a scan by id and the scanned malware count.
 * List results from the client are copied into arrays with ToArray.
 */
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.MalwareDetection;
using LorbeRel.Core.Models.ThreatProtection;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.ThreatProtection.FileProtection;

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

    public async Task<FileInScanInfo[]> GetNowScanning()
    {
        return (await _fileProtectionClient.GetNowScanning()).ToArray();
    }

    public async Task<FileActivityDetails[]> GetHistory(int take, int skip)
    {
        // take and skip are passed to the client unchanged. The returned entries are copied into a
        // new array.
        return (await _fileProtectionClient.GetHistory(take, skip)).ToArray();
    }

    public async Task ClearFileHistory()
    {
        await _fileProtectionClient.ClearHistory();
    }

    public async Task CancelScan(Guid scanId)
    {
        await _fileProtectionClient.CancelScan(scanId);
    }
    
    public async Task<int> GetScannedMalwareCount()
    {
        return await _fileProtectionClient.GetScannedMalwareCount();
    }
}
