using ThreatProtectionService.Core.Models.FileActivity;

namespace ThreatProtectionService.Core.Interfaces.FileMonitor
{
    /// <summary>
    /// The service's file protection: its on/off state, deep scan, system scans and the quarantine.
    /// </summary>
    public interface IFileProtection
    {
        bool IsStarted { get; }

        Task Start(FileProtectionSettings settings, string accessToken);

        Task Stop();

        void SetDeepScanStatus(bool enabled);

        void UnquarantineFile(Guid id, string restoreFolderPath, bool overwrite);

        void DeleteQuarantinedFile(Guid id);

        void StartSystemScan(string scanPath);

        void StopSystemScan();
    }
}
