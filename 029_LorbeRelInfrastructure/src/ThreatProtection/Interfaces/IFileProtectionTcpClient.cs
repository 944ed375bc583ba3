using LorbeRel.Core.Models.ThreatProtection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// TCP client for file protection
    /// </summary>
    public interface IFileProtectionTcpClient
    {
        /// <summary>
        /// Starts client
        /// </summary>
        /// <returns>Task</returns>
        Task Start(bool deepScanEnabled);

        /// <summary>
        /// Stops client
        /// </summary>
        /// <returns>Task</returns>
        Task Stop();

        /// <summary>
        /// Is client started
        /// </summary>
        /// <returns>Is client started</returns>
        Task<bool> IsStarted();
        /// <summary>
        /// Sets file monitoring status
        /// </summary>
        /// <param name="enabled">State: on/off</param>
        /// <returns>Task</returns>
        Task SetFilesMonitoringStatus(bool enabled, bool deepScanEnabled);

        /// <summary>
        /// Connects to file scanner
        /// </summary>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Task</returns>
        Task ConnectToFileScanner(System.Threading.CancellationToken ct);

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
    }
}
