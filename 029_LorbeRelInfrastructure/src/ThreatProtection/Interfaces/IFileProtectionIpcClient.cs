using LorbeRel.Core.Models.ThreatProtection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// IPC client for file protection component
    /// </summary>
    public interface IFileProtectionIpcClient
    {
        /// <summary>
        /// Starts file protection.
        /// </summary>
        /// <returns>Task</returns>
        Task Start(bool deepScanEnabled);

        /// <summary>
        /// Stops file protection.
        /// </summary>
        /// <returns>Task</returns>
        Task Stop();

        /// <summary>
        /// Checks whether file protection is started.
        /// </summary>
        /// <returns>Whether file protection is started.</returns>
        Task<bool> IsStarted();

        /// <summary>
        /// Sets file monitoring status
        /// </summary>
        /// <param name="enabled">State: on/off</param>
        /// <returns>Task</returns>
        Task SetFilesMonitoringStatus(bool enabled, bool deepScanEnabled);

        /// <summary>
        /// Returns files that are being scanned at the moment
        /// </summary>
        /// <returns>Files that are being scanned at the moment</returns>
        Task<IEnumerable<FileInScanInfo>> GetNowScanning();

        /// <summary>
        /// Gets history
        /// </summary>
        /// <param name="take">Take</param>
        /// <param name="skip">Skip</param>
        /// <returns>History</returns>
        Task<IEnumerable<FileActivityDetails>> GetHistory(int take, int skip);

        /// <summary>
        /// Clears scan history
        /// </summary>
        /// <returns>Task</returns>
        Task ClearHistory();

        /// <summary>
        /// Cancels scan
        /// </summary>
        /// <param name="scanId">Scan id</param>
        /// <returns>Whether scan was canceled</returns>
        Task<bool> CancelScan(Guid scanId);

        /// <summary>
        /// Sets deep scan status
        /// </summary>
        /// <param name="enabled">Status</param>
        Task SetDeepScanStatus(bool enabled);

        /// <summary>
        /// Sets the device's country for the scanner's reports.
        /// </summary>
        Task SetDeviceLocationCountry(string country);

        /// <summary>
        /// How many malware files were found by scans.
        /// </summary>
        Task<int> GetScannedMalwareCount();
    }
}
