using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.DalroFen;

namespace LorbeRel.Application.UIServices.DalroFen;

/// <summary>
/// Reasons a send request can be refused before any transfer starts; None means the paths passed
/// the checks.
/// </summary>
public enum SendError
{
    None,
    FolderIsEmpty,
    FolderIsSymlink,
    FileIsSymlink,
    PathNotFound,

    // Members the application's callers use
    NoError
}

/// <summary>
/// Application-side contract for sending and receiving files between linked devices and managing
/// the transfer history.
/// </summary>
public interface IDalroFenServiceApp
{
    /// <summary>
    /// Starts DalroFen Service
    /// </summary>
    Task Start(CancellationToken token = default);

    /// <summary>
    /// Stops DalroFen Service
    /// </summary>
    Task Stop();

    /// <summary>
    /// Sends given path to specified IP address.
    /// </summary>
    /// <param name="deviceIp">Receiver's IP address</param>
    /// <param name="selectedItems">Paths to files and folders</param>
    Task<Guid?> SendFiles(string deviceIp, string[] selectedItems);

    /// <summary>
    /// Accept all selected transfers
    /// </summary>
    /// <param name="transfers">Transfers to accept</param>
    Task AcceptTransfers(AcceptTransferInfo[] transfers);

    /// <summary>
    /// Decline all selected transfers
    /// </summary>
    /// <param name="transfers">Transfers to decline</param>
    Task DeclineTransfers(Guid[] transfers);

    /// <summary>
    /// Cancel and remove transferring file
    /// </summary>
    /// <param name="sessionId">Transfer session id</param>
    /// <param name="fileId">File id</param>
    Task CancelFile(Guid sessionId, string fileId);

    /// <summary>
    /// Cancel transfer
    /// </summary>
    /// <param name="sessionId">Transfer session id</param>
    Task CancelTransfer(Guid sessionId);

    /// <summary>
    /// Remove transfer from history
    /// </summary>
    /// <param name="sessionId">Transfer session id</param>
    Task RemoveTransfer(Guid sessionId);

    /// <summary>
    /// Remove file transfer from history
    /// </summary>
    /// <param name="sessionId">Transfer session id</param>
    /// <param name="fileId">File id</param> 
    Task RemoveTransferFile(Guid sessionId, string fileId);

    /// <summary>
    /// Remove transfers from history
    /// </summary>
    /// <param name="transfers">Transfers to remove</param>
    Task RemoveTransfers(Guid[] transfers);

    /// <summary>
    /// Sets DalroFen service startup configuration.
    /// </summary>
    Task SetDalroFenStartupConfig();
}
