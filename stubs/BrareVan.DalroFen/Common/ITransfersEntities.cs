// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.DalroFen.Entities.Sessions;

namespace BrareVan.DalroFen.Common;

/// <summary>
/// The stored transfers of this device.
/// </summary>
public interface ITransfersEntities
{
    Session? GetSession(Guid sessionId);

    IReadOnlyList<Session> GetAllSessions();

    IReadOnlyList<Session> GetAllWhere(Func<Session, bool> predicate);

    IReadOnlyList<Session> GetPeerSessions(string peer);

    IReadOnlyList<Session> GetSentSessions(string peer);

    IReadOnlyList<Session> GetDownloadsSessions(string peer);

    IReadOnlyList<Session> GetUserIncomingPendingSessions(string peer);

    IReadOnlyList<Session> GetAllPendingSessions();

    IReadOnlyList<Session> GetPendingSessionsByDirection(InOut direction);

    /// <summary>
    /// Null when the transfer or the file is not known.
    /// </summary>
    string? GetPath(Guid sessionId, string? fileId);

    Task ClearTransferHistoryAsync(string peer, InOut direction);
}
