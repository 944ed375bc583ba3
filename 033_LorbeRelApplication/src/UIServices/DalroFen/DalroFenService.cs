/*
 * Holds a started/stopped flag and an in-memory table of transfer sessions keyed by session id,
 * and answers queries over that table. Start and Stop flip the flag under a semaphore and publish
 * their event only when the flag actually changed, after releasing the lock. SendFiles requires
 * the started state; it builds a session whose every file is already marked finished, stores it,
 * and publishes a requested and a finished event. Accept, decline, cancel and remove edit the
 * stored sessions in place and then publish one refresh event, after which the query methods
 * return the updated data.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.DalroFen;
using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Application.ViewModels.FileSharing.Events;
using LorbeRel.Core.Messages.Meshnet;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.UIServices.DalroFen;

/// <summary>
/// STAND-IN: the peer-to-peer transfer engine that moves files between Meshnet devices is not part
/// of this build. This class keeps the real application side: the started/stopped state (with the
/// DalroFenStarted/DalroFenStopped/DalroFenNotRunning events) and the transfer history
/// (<see cref="ITransfersEntities"/>, held in memory) on which accept, decline, cancel and remove
/// act. With no engine nothing crosses the network and nothing is received: SendFiles records each
/// send in the history as finished and reports it through FileShareRequestedEvent and
/// FileShareFinishedEvent.
/// </summary>
public class DalroFenService : IDalroFenServiceApp, ITransfersEntities
{
    /// <summary>
    /// Session table keyed by SessionId. The dictionary itself is thread-safe, but node states
    /// inside a Session are changed without any lock.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, Session> _sessions = new();
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<DalroFenService> _logger;
    /// <summary>
    /// Guards only the check-and-set of _isRunning in Start and Stop.
    /// </summary>
    private readonly SemaphoreSlim _stateLock = new(1, 1);
    private bool _isRunning;

    public DalroFenService(IEventFacade eventFacade, ILogger<DalroFenService> logger)
    {
        _eventFacade = eventFacade;
        _logger = logger;
    }

    public async Task Start(CancellationToken token = default)
    {
        // The lock is awaited with the caller's token; a cancellation while waiting throws, and
        // nothing is changed or published.
        await _stateLock.WaitAsync(token);
        try
        {
            // A second Start is a no-op that publishes nothing, so DalroFenStarted fires once per
            // stopped-to-started change.
            if (_isRunning)
            {
                return;
            }

            _isRunning = true;
            _logger.LogInformation("DalroFen started");
        }
        finally
        {
            _stateLock.Release();
        }

        // Published outside the lock. SemaphoreSlim is not reentrant, so a subscriber calling
        // Start or Stop while the lock was still held would wait forever.
        await _eventFacade.PublishAsync(new DalroFenStarted(), token);
    }

    public async Task Stop()
    {
        await _stateLock.WaitAsync();
        try
        {
            if (!_isRunning)
            {
                return;
            }

            _isRunning = false;
            _logger.LogInformation("DalroFen stopped");
        }
        finally
        {
            _stateLock.Release();
        }

        // As in Start, the event goes out only after an actual running-to-stopped change, and
        // outside the lock.
        await _eventFacade.PublishAsync(new DalroFenStopped());
    }

    public async Task<Guid?> SendFiles(string deviceIp, string[] selectedItems)
    {
        // When not started, nothing is recorded: a DalroFenNotRunning event goes out and the
        // caller gets null instead of a session id.
        if (!_isRunning)
        {
            await _eventFacade.PublishAsync(new DalroFenNotRunning());
            return null;
        }

        // No engine moves the bytes: the transfer is recorded in the history and reported as requested
        // and finished, as the engine's events would report a completed send.
        var now = DateTime.UtcNow;
        // Each path becomes one finished node whose FileName and FullPath are both set to the bare
        // file name. FileInfo.Exists is false for a missing file or a directory, which then counts
        // as 0 bytes. For example, two existing files of 10 and 20 bytes plus one folder give
        // nodes of 10, 20 and 0 bytes.
        var files = selectedItems.Select(path => new System.IO.FileInfo(path)).Select(file => new SessionNode
        {
            Id = Guid.NewGuid().ToString(), FileName = file.Name, FullPath = file.Name, Size = file.Exists ? file.Length : 0,
            Downloaded = file.Exists ? file.Length : 0, State = SessionNodeStatus.Finished,
        }).ToArray();
        // The root has an empty id and sums its children (30 bytes in the example above). Its
        // Finished state is in neither IsPending nor IsActive, so ClearTransferHistoryAsync can
        // later remove the session.
        var session = new Session
        {
            SessionId = Guid.NewGuid(), Peer = deviceIp, Direction = InOut.Outgoing, CreatedTime = now,
            Root = new SessionNode { Id = string.Empty, Children = files, Size = files.Sum(f => f.Size), Downloaded = files.Sum(f => f.Size), State = SessionNodeStatus.Finished },
        };
        _sessions[session.SessionId] = session;
        _logger.LogInformation("{count} path(s) to {peer} recorded as sent", selectedItems.Length, deviceIp);
        // The requested event is published and awaited before the finished event is published.
        await _eventFacade.PublishAsync(new FileShareRequestedEvent(session, now));
        await _eventFacade.PublishAsync(new FileShareFinishedEvent(
            new TransferFinishedEvent { TransferId = session.SessionId, Reason = TransferFinishedEventReason.Success }, session, now));
        return session.SessionId;
    }

    public Task AcceptTransfers(AcceptTransferInfo[] transfers)
    {
        foreach (var transfer in transfers)
        {
            // Unknown session ids are skipped silently; no error reaches the caller.
            if (GetSession(transfer.Id) is not { } session)
            {
                continue;
            }

            // Only the listed file ids move to InProgress. Ids found nowhere in the tree are
            // ignored, and unlisted files keep their state.
            foreach (var fileId in transfer.FileIds)
            {
                if (session.FindChild(fileId) is { } node)
                {
                    node.State = SessionNodeStatus.InProgress;
                }
            }

            // The root is set to InProgress whenever the session exists, however many ids matched.
            // IsActive then counts the session as running, so ClearTransferHistoryAsync keeps it.
            session.Root.State = SessionNodeStatus.InProgress;
        }

        // One refresh event for the whole batch, published even when no session matched; the other
        // mutating methods do the same.
        return RefreshViews();
    }

    public Task DeclineTransfers(Guid[] transfers)
    {
        foreach (var id in transfers)
        {
            // SetState marks the root and every descendant Rejected. An id not in the table
            // changes nothing.
            SetState(id, SessionNodeStatus.Rejected);
        }

        return RefreshViews();
    }

    public Task CancelFile(Guid sessionId, string fileId)
    {
        // A missing session or file id ends the null-conditional chain and nothing changes.
        // Otherwise the found node and its whole subtree become Canceled, while the root keeps its
        // own state.
        if (GetSession(sessionId)?.FindChild(fileId) is { } node)
        {
            SetNodeState(node, SessionNodeStatus.Canceled);
        }

        return RefreshViews();
    }

    public Task CancelTransfer(Guid sessionId)
    {
        SetState(sessionId, SessionNodeStatus.Canceled);
        return RefreshViews();
    }

    public Task RemoveTransfer(Guid sessionId)
    {
        // Removing an absent id has no effect; TryRemove just returns false.
        _sessions.TryRemove(sessionId, out _);
        return RefreshViews();
    }

    public Task RemoveTransferFile(Guid sessionId, string fileId)
    {
        if (GetSession(sessionId) is { } session)
        {
            // The boolean result of RemoveNode is dropped, so a file id not in the tree still ends
            // in a refresh event.
            RemoveNode(session.Root, fileId);
        }

        return RefreshViews();
    }

    public Task RemoveTransfers(Guid[] transfers)
    {
        foreach (var id in transfers)
        {
            _sessions.TryRemove(id, out _);
        }

        return RefreshViews();
    }

    /// <summary>
    /// The startup configuration (downloads folder, listener permissions) is the engine's; there
    /// is nothing to configure without it.
    /// </summary>
    public Task SetDalroFenStartupConfig() => Task.CompletedTask;

    public Session? GetSession(Guid sessionId) => _sessions.TryGetValue(sessionId, out var session) ? session : null;

    /// <summary>
    /// Snapshot sorted oldest first by CreatedTime. Later changes to the dictionary do not alter a
    /// returned list, but the Session objects in it are the stored ones.
    /// </summary>
    public IReadOnlyList<Session> GetAllSessions() => _sessions.Values.OrderBy(s => s.CreatedTime).ToList();

    /// <summary>
    /// Every filtered query builds on that sorted snapshot, so all results keep the oldest-first
    /// order.
    /// </summary>
    public IReadOnlyList<Session> GetAllWhere(Func<Session, bool> predicate) => GetAllSessions().Where(predicate).ToList();

    public IReadOnlyList<Session> GetPeerSessions(string peer) => GetAllWhere(s => s.Peer == peer);

    public IReadOnlyList<Session> GetSentSessions(string peer) =>
        GetAllWhere(s => s.Peer == peer && s.Direction == InOut.Outgoing);

    public IReadOnlyList<Session> GetDownloadsSessions(string peer) =>
        GetAllWhere(s => s.Peer == peer && s.Direction == InOut.Incoming);

    /// <summary>
    /// Pending is judged by the root state alone; the states of individual files are not consulted.
    /// </summary>
    public IReadOnlyList<Session> GetUserIncomingPendingSessions(string peer) =>
        GetAllWhere(s => s.Peer == peer && s.Direction == InOut.Incoming && IsPending(s));

    public IReadOnlyList<Session> GetAllPendingSessions() => GetAllWhere(IsPending);

    public IReadOnlyList<Session> GetPendingSessionsByDirection(InOut direction) =>
        GetAllWhere(s => s.Direction == direction && IsPending(s));

    public string? GetPath(Guid sessionId, string? fileId)
    {
        var session = GetSession(sessionId);
        if (session == null)
        {
            return null;
        }

        // A null file id asks for the session's destination folder itself, which may also be null.
        if (fileId == null)
        {
            return session.DestinationDir;
        }

        // An unknown file gives null, and with no destination folder the raw relative path comes
        // back. Otherwise forward slashes become the platform separator and the path is joined to
        // the folder; on Windows, destination C:\Downloads and path a/b.txt give
        // C:\Downloads\a\b.txt.
        var path = session.FindChild(fileId)?.FullPath;
        return path == null || session.DestinationDir == null
            ? path
            : System.IO.Path.Combine(session.DestinationDir, path.Replace('/', System.IO.Path.DirectorySeparatorChar));
    }

    public async Task ClearTransferHistoryAsync(string peer, InOut direction)
    {
        // Transfers still waiting or running stay; only finished ones leave the history.
        foreach (var session in GetAllWhere(s => s.Peer == peer && s.Direction == direction && !IsPending(s) && !IsActive(s)))
        {
            // The loop runs over the list copy returned by GetAllWhere, so removing from the
            // dictionary inside it is allowed. Rejected and Canceled roots belong to neither set,
            // so those sessions are removed as well.
            _sessions.TryRemove(session.SessionId, out _);
        }

        // Published even when nothing matched the peer and direction.
        await _eventFacade.PublishAsync(new FileShareHistoryCleared());
    }

    /// <summary>
    /// Statuses treated as waiting. A state outside both this set and the IsActive set, such as
    /// Finished, Rejected or Canceled, counts as done.
    /// </summary>
    private static bool IsPending(Session session) => session.Root.State is
        SessionNodeStatus.Pending or SessionNodeStatus.PendingInAskPerm or SessionNodeStatus.PendingOutInProgress
        or SessionNodeStatus.RequestQueued or SessionNodeStatus.TransferPending or SessionNodeStatus.WaitingEsAccept
        or SessionNodeStatus.OkPausedByRequest;

    /// <summary>
    /// Statuses treated as running; ClearTransferHistoryAsync keeps these sessions, as it keeps
    /// pending ones.
    /// </summary>
    private static bool IsActive(Session session) => session.Root.State is
        SessionNodeStatus.Active or SessionNodeStatus.InProgress or SessionNodeStatus.InFlight
        or SessionNodeStatus.Ongoing or SessionNodeStatus.TransferActive;

    private void SetState(Guid sessionId, SessionNodeStatus state)
    {
        if (GetSession(sessionId) is { } session)
        {
            SetNodeState(session.Root, state);
        }
    }

    /// <summary>
    /// Sets the node, then recurses through each child, so the whole subtree gets the same state.
    /// </summary>
    private static void SetNodeState(SessionNode node, SessionNodeStatus state)
    {
        node.State = state;
        foreach (var child in node.Children)
        {
            SetNodeState(child, state);
        }
    }

    /// <summary>
    /// If any direct child has the id, every direct child with that id is dropped by rebuilding the
    /// array. Otherwise each child subtree is searched in turn, and Any stops at the first one that
    /// removed something. Returns false when the id is absent.
    /// </summary>
    private static bool RemoveNode(SessionNode parent, string id)
    {
        if (parent.Children.Any(c => c.Id == id))
        {
            parent.Children = parent.Children.Where(c => c.Id != id).ToArray();
            return true;
        }

        return parent.Children.Any(child => RemoveNode(child, id));
    }

    /// <summary>
    /// The single refresh notification shared by every mutating method above.
    /// </summary>
    private Task RefreshViews() => _eventFacade.PublishAsync(new FileShareRefreshViewsEvent());
}
